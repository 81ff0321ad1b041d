/// <summary>
/// After normal toggling, scrolls the linked scroll view to this button's ID.
/// </summary>
public class InventoryRadioButton : IconRadioButton
{
    public InventoryScrollView scrollView;

    public override void OnRadioButtonClick()
    {
        base.OnRadioButtonClick();
        scrollView.ScrollTo(_id);
    }
}
