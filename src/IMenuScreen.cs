/// <summary>
/// A menu screen as the MenuHandler, the menu buttons and the promotions drive it.
/// </summary>
public interface IMenuScreen
{
	void Show();
	void Hide();
	void WillEnterMenu();
	void DidEnterMenu();
	void TransitionToNextScreen(Utils.Menus toMenu);
	void TransitionToPreviousScreen();
}
