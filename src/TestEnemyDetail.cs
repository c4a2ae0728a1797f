/*
 * Holds fixed opponent data for two modes as parallel arrays: a rival mode whose lose lines and
 * screen positions are indexed by opponent, and a tournament whose six named opponents sit at
 * indices 1 to 6. The class has only initialized fields and no methods, so any code reading it
 * must keep each index within that array's own length.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEnemyDetail
{
	/// <summary>
	/// There are 51 names here, but the other rival arrays hold only 11 entries, so an index above
	/// 10 is out of range for them. Indices 0 and 10 hold the same name.
	/// </summary>
	public string[] RivalModeEnemyName = new string[]
	{
		"小老弟",
		"乒乓之王",
		"中国第一",
		"新加坡第一",
		"朝鲜第一",
		"美国第一",
		"床破",
		"乡镇第一",
		"顶尖学生",
		"我的祖母",
		"小老弟",
		"日本第一",
		"中国第二",
		"韩国第一",
		"德国第一",		
		"中国第三",
		"德国第二",
		"意大利第二",
		"中国第四",
		"德国第三",
		"俄罗斯第三",
		"意大利第三",
		"韩国第二",
		"芬兰第一",
		"俄罗斯第四",
		"美国第二",
		"法国第三",
		"韩国第四",
		"新加坡第二",
		"捷克第三",
		"罗马尼亚第三",
		"美国第五",
		"巴西第四",
		"波兰第二",
		"希腊第三",
		"德国第五",
		"瑞典第四",
		"日本第六",
		"我的姐姐",
		"澳大利亚第五",
		"香港第二",
		"加拿大第三",
		"国家冠军",
		"爸爸的老板",
		"我的邻居",
		"城市第一",
		"专家学者",
		"村中最强",
		"保姆",
		"数学老师",
		"最好的朋友",
	};
	/// <summary>
	/// There are eleven lines, one for each index of the rival position arrays below.
	/// </summary>
	public string[] RivalModeEnemyWordsWhenLose = new string[]
	{
		"你赢了",
		"还没完呢。",
		"我很惊讶你居然赢了",
		"打得不错",
		"（鼓掌声）",
		"你真是个厉害的选手",
		"听着，我随时可以赢回来",
		"我今天运气不好，你赢了",
		"你很不错",
		"哦，你只是运气好罢了",
		"你赢了",
	};
	/// <summary>
	/// Every dialog position has x = 96 and differs only in y.
	/// </summary>
	public Vector3[] RivalModeEnemyDialogPos = new Vector3[]
	{
		new Vector3(96,303,0),
		new Vector3(96,337,0),
		new Vector3(96,507,0),
		new Vector3(96,337,0),
		new Vector3(96,285,0),
		new Vector3(96,266,0),
		new Vector3(96,405,0),
		new Vector3(96,365,0),
		new Vector3(96,346,0),
		new Vector3(96,205,0),
		new Vector3(96,303,0),
	};
	[HideInInspector]
	public Vector3[] RivalModeEnemyNumberPos = new Vector3[]
	{
		new Vector3(-207,184,0),//小老弟
		new Vector3(-228,540,0),//乒乓之王
		new Vector3(203,123,0),//中国第一
		new Vector3(234,403,0),//新加坡第一
		new Vector3(188,205,0),//朝鲜第一
		new Vector3(-221,474,0),//美国第一
		new Vector3(-204,133,0),//床破
		new Vector3(-205,72,0),//乡镇第一
		new Vector3(-218,316,0),//顶尖学生
		new Vector3(272,98,0),//我的祖母
		new Vector3(-207,184,0),//小老弟
	};
	/// <summary>
	/// Entries 0 and 10 repeat the same position, matching the repeated name at those indices.
	/// </summary>
	public Vector3[] RivalModeEnemyDefeatedTextPos = new Vector3[]
	{
		new Vector3(6.7f,-316,0),//小老弟
		new Vector3(143,148,0),//乒乓之王
		new Vector3(-25,-73,0),//中国第一
		new Vector3(39,-90,0),//新加坡第一
		new Vector3(-117,43,0),//朝鲜第一
		new Vector3(39,-198,0),//美国第一
		new Vector3(50,-239.1f,0),//床破
		new Vector3(-14,-177,0),//乡镇第一
		new Vector3(15,-168,0),//顶尖学生
		new Vector3(-26,-329,0),//我的祖母
		new Vector3(6.7f,-316,0),//小老弟
	};

	/// <summary>
	/// Index 0 is empty in each tournament array (string.Empty, 0 or Vector3.zero), so the named
	/// opponents start at index 1.
	/// </summary>
	public string[] OGTournamentEnemyName = new string[]
	{
		string.Empty,
		"杰夫",
		"切尔西",
		"罗斯",
		"崔西",
		"里昂",
		"全体员工",
	};
	public string[] OGTournamentEnemyWordsWhenLose = new string[]
	{
		string.Empty,
		"哦，我失误太多了.",
		"我想我更擅长别的",
		"别欺负我，求你了",
		"不是吧",
		"你刚刚赢了那个最强的",
		"太棒了！只有1%的人比我们厉害",
	};
	public string[] OGTournamentEnemyBackText = new string[]
	{
		string.Empty,
		"程序员",
		"艺术家",
		"市场专家",
		"经理",
		"产品经理",
		"圆鼻子",
	};
	/// <summary>
	/// Font size for each tournament opponent, for example 250 at index 2.
	/// </summary>
	public int[] OGTournamentTextFontSize = new int[]
	{
		0,
		170,
		250,
		190,
		200,
		190,
		183,
	};
	public Vector3[] OGTournamentEnemyDefeatedTextPos = new Vector3[]
	{
		Vector3.zero,
		new Vector3(-5.5f,-186.9f,0),//杰夫
		new Vector3(10,87,0),//切尔西
		new Vector3(75.4f,55,0),//罗斯
		new Vector3(-5.58f,-186,0),//崔西
		new Vector3(-64,161,0),//里昂
		new Vector3(-163.8f,11.5f,0),//全体员工
	};
	public Vector3[] OGTournamentEnemyNumberPos = new Vector3[]
	{
		Vector3.zero,
		new Vector3(6,472,0),//杰夫
		new Vector3(2.8f,7.9f,0),//切尔西
		new Vector3(6,15,0),//罗斯
		new Vector3(0,588,0),//崔西
		new Vector3(0,68,0),//里昂
		new Vector3(3,700,0),//全体员工
	};
	public Vector3[] OGTournamentEnemyDialogPos = new Vector3[]
	{
		Vector3.zero,
		new Vector3(96,205,0),//杰夫
		new Vector3(96,276,0),//切尔西
		new Vector3(96,254,0),//罗斯
		new Vector3(96,355,0),//崔西
		new Vector3(96,348,0),//里昂
		new Vector3(96,432,0),//全体员工
	};

	/// <summary>
	/// These twelve lines are not tied by length to any opponent array.
	/// </summary>
	public string[] RivalWinWord = new string[]
	{
		"再尝试下？",
		"加油，再加把劲",
		"你还在吗？",
		"我可以等你哦",
		"你离成功很近了",
		"你反应很快！",
		"就连你的奶奶都能赢我",
		"你肯定能赢我的",
		"别想太多，直接上吧",
		"我爱你",
		"我就是乒乓之王",
		"没人可以打败我",
	};




}
