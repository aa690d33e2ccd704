/*
 * Checks how ControllerInputManager reports a button from frame to frame, both for a held key and
 * for a connected Moga controller. It also drives the controls screen, which rebinds an action to
 * the next key pressed, cancels a rebind and loads preset layouts. A Moga controller switches the
 * manager to its own layout. The finally block disconnects it so the keyboard layout returns for
 * later tests.
 */
using UnityEngine;
using Xunit;

public class ControllerTests
{
	[Fact]
	public void InputManagerAnswersFromTheKeyboardAndTheMogaController()
	{
		TestGame.StartToMainMenu();
		ControllerInputManager input = ControllerInputManager.Instance;
		Assert.Equal(KeyCode.JoystickButton0, input.FireButton);

		// On its first held frame the key is both just pressed and pressed, with a value of 1. On
		// the next frame it is only pressed. One frame after release it is just released and no
		// longer pressed.
		Engine.HoldKey(KeyCode.JoystickButton0);
		Engine.Step(1);
		Assert.True(input.ButtonJustPressed(ButtonType.Fire));
		Assert.True(input.ButtonIsPressed(ButtonType.Fire));
		Assert.Equal(1f, input.InputValue(ButtonType.Fire));
		Engine.Step(1);
		Assert.False(input.ButtonJustPressed(ButtonType.Fire));
		Assert.True(input.ButtonIsPressed(ButtonType.Fire));
		Engine.ReleaseKey(KeyCode.JoystickButton0);
		Engine.Step(1);
		Assert.True(input.ButtonJustReleased(ButtonType.Fire));
		Assert.False(input.ButtonIsPressed(ButtonType.Fire));

		// a Moga Pocket connected at start gets its own layout after two seconds
		MogaInput.StandInConnect(MogaInput.Controller.Pocket);
		try
		{
			// After 2.2 seconds the two-second wait has passed, and Fire moves to R under the
			// Pocket layout.
			Engine.RunFor(2.2f);
			Assert.Equal(KeyCode.R, input.FireButton);
			// Setting this Moga keycode to 1 and then 0 presses and releases Fire at once, with no
			// frame step in between.
			MogaInput.StandInSetKeycode(103, 1);
			Assert.True(input.ButtonIsPressed(ButtonType.Fire));
			MogaInput.StandInSetKeycode(103, 0);
			Assert.False(input.ButtonIsPressed(ButtonType.Fire));

			// MoveRight is read from an axis. Axis 0 at 0.75 gives MoveRight 0.75 and leaves
			// MoveLeft at 0. It counts as just pressed only on its first frame.
			Assert.True(input.ButtonIsJoystickAxis(ButtonType.MoveRight));
			MogaInput.StandInSetAxis(0, 0.75f);
			Engine.Step(1);
			Assert.Equal(0.75f, input.InputValue(ButtonType.MoveRight));
			Assert.True(input.ButtonJustPressed(ButtonType.MoveRight));
			Assert.Equal(0f, input.InputValue(ButtonType.MoveLeft));
			Engine.Step(1);
			Assert.False(input.ButtonJustPressed(ButtonType.MoveRight));
		}
		finally
		{
			// Disconnecting here keeps the Pocket layout from reaching other tests, even when an
			// assert fails.
			MogaInput.StandInConnect(MogaInput.Controller.None);
		}
	}

	[Fact]
	public void ControlsScreenRebindsToTheNextKeyCancelsAndRestoresPresets()
	{
		TestGame.StartToMainMenu();
		ControllerInputManager input = ControllerInputManager.Instance;
		Menu.Tap("btnOptions");
		Menu.Tap("btnControls");
		Assert.Equal("pnlControls", Menu.CurrentPanel);
		Assert.Equal("AXIS_1 pos", Menu.Text("lblMoveRightBinding"));

		Menu.Tap("btnEditFire");
		Assert.NotNull(GameObject.Find("PressAnyKeyPopup"));
		Assert.Equal("Press the button or key you want to use for Fire.", Menu.Text("PressAnyKeyText"));
		// Six frames let the popup open before F is pressed. Three frames later the binding is
		// saved, the popup is gone and HasChangedControllerInput is set.
		Engine.Step(6);
		Engine.PressKey(KeyCode.F);
		Engine.Step(3);
		Assert.Equal(KeyCode.F, input.FireButton);
		Assert.Equal("F", Menu.Text("lblFireBinding"));
		Assert.Null(GameObject.Find("PressAnyKeyPopup"));
		Assert.True(ControllerInputManager.HasChangedControllerInput);

		Menu.Tap("btnEditReload");
		Engine.Step(6);
		// Cancelling before G is pressed leaves Reload on its earlier key, JoystickButton2.
		Menu.Tap("btnCancelSetKey");
		Engine.PressKey(KeyCode.G);
		Engine.Step(8);
		Assert.Equal(KeyCode.JoystickButton2, input.ReloadButton);
		Assert.Null(GameObject.Find("PressAnyKeyPopup"));

		Menu.Tap("btnShowMogaDefaults");
		Menu.Tap("btnMogaProDefaults");
		// The Pro preset leaves Fire unbound and puts NextWeapon on R. The Pocket preset puts Fire
		// on R, and Standard brings back JoystickButton0.
		Assert.Equal(KeyCode.None, input.FireButton);
		Assert.Equal(KeyCode.R, input.NextWeaponButton);
		Menu.Tap("btnMogaPocketDefaults");
		Assert.Equal(KeyCode.R, input.FireButton);
		Menu.Tap("btnHideMogaDefaults");
		Menu.Tap("btnStandardDefaults");
		Assert.Equal(KeyCode.JoystickButton0, input.FireButton);

		// Escape cancels too, and is never taken as a binding
		Menu.Tap("btnEditReload");
		Engine.Step(6);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(3);
		Assert.Equal(KeyCode.JoystickButton2, input.ReloadButton);
		Assert.Null(GameObject.Find("PressAnyKeyPopup"));
	}
}
