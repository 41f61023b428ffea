namespace DataBase
{
    /// <summary>
    /// シューズマスター。Shoes.csv
    /// </summary>
    public class Shoes : ManagerBase<Shoes, ShoesData>
    {    }
}
