/// <summary>
/// The game's three text logs; MyUtils.Logger writes log 2, which the cheat console shows.
/// </summary>
public class ChatStrings {
	public static ChatStrings[] logString = new ChatStrings[] {new ChatStrings(), new ChatStrings(), new ChatStrings()};

	public string Text = string.Empty;

	public void AddString(string text) {
		Text += text;
	}
}
