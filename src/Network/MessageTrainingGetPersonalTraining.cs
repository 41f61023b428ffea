/*
 * Fetches the personal training campaign information. It sends no parameters. It parses
 * personal_training_campaign from the reply and fills the campaign's start and end time fields
 * from their raw values before storing it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
    /// キャンペーン特訓情報の取得 
    /// </summary>
	public class MessageTrainingGetPersonalTraining : Message
	{
		public MessageTrainingGetPersonalTraining(CallbackSuccess callback, CallbackError callbackError = null) : base(Command.TrainingGetPersonalTraining, callback, callbackError) {}
		
		//--------------------------------------------------
		#region Response
		/// <summary>
		/// キャンペーンごとの特訓情報
		/// </summary>
		public PersonalTrainingCampaignData PersonalTrainingCampaign { get; private set; }
		#endregion

		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			// Only the URL is set; no request body keys are added.
			url = GetUrlWithBaseParam(this.Command);
			return true;
		}

		protected override bool CallbackNetworkContent(bool success,IDictionary data, StatusCode statusCode)
		{
			if (!success) {
				return false;
			}

			//personal_training_campaign
			{
				PersonalTrainingCampaignData personal_training_campaign;
				// A missing or unreadable campaign returns false and leaves
				// PersonalTrainingCampaign unchanged.
				if (!JsonHelper.FromJson<PersonalTrainingCampaignData>(data,out personal_training_campaign, "personal_training_campaign")) {
					return false;
				}
				// If the parsed campaign is null, the time conversion is skipped and the property
				// is set to null while the method still returns true.
				if(personal_training_campaign != null){
					// Both raw values stay on the object alongside the converted *_time fields.
					personal_training_campaign.start_at_time = Utility.ToDateTime(personal_training_campaign.start_at);
					personal_training_campaign.end_at_time = Utility.ToDateTime(personal_training_campaign.end_at);
				}
				this.PersonalTrainingCampaign = personal_training_campaign;
			}

			return true;
		}

	}
}
