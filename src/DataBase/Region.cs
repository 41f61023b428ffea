/*
 * Region codes, each tagged with a Description attribute holding its label.
 */
namespace DataBase {
public enum Region{
	[System.ComponentModel.Description("香港語（英文球員名）")] zh_HK_en,
	[System.ComponentModel.Description("香港語")] zh_HK,
}



}
