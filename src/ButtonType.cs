/// <summary>
/// The game actions that can be bound to a key or a controller input (see ControllerInputManager
/// and the controller configuration panel, which list them in this order).
/// </summary>
public enum ButtonType
{
	Fire = 0,
	Reload,
	NextWeapon,
	PrevWeapon,
	MoveUp,
	MoveDown,
	MoveLeft,
	MoveRight,
	Hellfire,
	Redeemer
}
