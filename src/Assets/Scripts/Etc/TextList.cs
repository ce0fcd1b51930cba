namespace Etc.Classes.TableData {
	/// <summary>
	/// Named by the alias "using TextList = Etc.Classes.TableData.TextList;"; nothing uses it.
	/// </summary>
	public class TextList {
	}
}
