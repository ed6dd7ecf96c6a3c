namespace PelroRex.Title
{
	/// <summary>
	/// タイトルのびゅぅばんごぅ（views の添字 + 1）
	/// </summary>
	public enum ViewKind
	{
		LOADING = 1,
		TAPSTART = 2,
		FILE_DL = 3,
		NO_CONNECT_3G = 4,
		DL_COMFIRM = 7,
		EULA = 8
	}
}
