namespace RENLEZA.DeliveryBox
{
    /// <summary>
    /// 受け取りBOXの装備品の種別 (delivery_category_id). 4 is the medal category (Model.SetupMedals).
    /// </summary>
    public static class DeliveryCategory
    {
        public const int Shoes = 1;
        public const int Spray = 2;
        public const int Ball = 3;
        public const int Gospel = 5;
    }
}
