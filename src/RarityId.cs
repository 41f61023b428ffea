/// <summary>
/// RarityFlags bit N-1 marks GradeN, All sets all eight; RarityId numbers grades 1 to 8, then Max.
/// </summary>
[System.FlagsAttribute]
public enum RarityFlags
{
	None	= 0,
	Grade1	= 1<<0,
	Grade2	= 1<<1,
	Grade3	= 1<<2,
	Grade4	= 1<<3,
	Grade5	= 1<<4,
	Grade6	= 1<<5,
	Grade7	= 1<<6,
	Grade8	= 1<<7,
	All		= 0xFF,
}

public enum RarityId
{
	None,
	Grade1,
	Grade2,
	Grade3,
	Grade4,
	Grade5,
	Grade6,
	Grade7,
	Grade8,
	Max,
}
