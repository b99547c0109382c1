namespace PcNc.CodeEditor
{
	public partial class FindDialog
	{
		/// <summary>
		/// Открытая вкладка диалога поиска (SearchParameters.ActiveMode, FindReplaceDialog).
		/// </summary>
		public enum EditorMode
		{
			FindDialog = 0,
			ReplaceDialog = 1,
			GoToDialog = 2
		}
	}
}
