/// <summary>
/// Empty view that only takes up space in a layout.
/// </summary>
public class SpacerView : View
{
    public SpacerView() : base()
    {
        this.prefabPath = "Simple/Spacer";
    }
}
