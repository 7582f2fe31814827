/// <summary>
/// Character creation: offers the game-mode dialog whenever no dialog is open.
/// </summary>
public class CreateChar {
	public void Draw() {
		if (DialogBox.Check()) GuiInterface.CreateChar();
	}
}
