/// <summary>
/// The garage panels, indexing Garage.panelTweens.
/// </summary>
public enum UIPanelType
{
	garage = 0,
	weapons = 1,
	engines = 2
}
