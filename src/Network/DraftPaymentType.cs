namespace Network {
	/// <summary>
	/// Starts at one, so zero is not a valid payment type.
	/// </summary>
	public enum DraftPaymentType {
		// 課金通貨
		IapPoint = 1,
		// ゲーム内通貨
		TeamPoint,
		// チケット
		Ticket
	}
}
