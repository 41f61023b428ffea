// Stand-in for the F.O.X ad and LTV tracking plug-in: consumption reports that send nothing
public static class LtvSender
{
    public static void sendLtvConsumption(int price, string currency) { }

    public static void sendCancelConsumption(int price, string currency) { }
}
