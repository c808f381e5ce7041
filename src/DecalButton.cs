/// <summary>
/// A button of the garage's decal panel (next, previous, buy); it sends its method to the garage.
/// </summary>
public class DecalButton : Button
{
}
