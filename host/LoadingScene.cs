using UnityEngine;

/// <summary>
/// The loading screens: LoadingScene01-06 (in the build list after the blank scene) and the level
/// loader's overlay in the first scene. Their art is not here: hints and labels are blank SpriteTexts.
/// </summary>
public static partial class Scenes
{
	// A loading scene: the loading screen on an orthographic camera that fits it to the screen's
	// aspect ratio, and the mark that ends the level-load timing.
	static partial void BuildLoading(string name, GameObject root)
	{
		Camera camera = Add<Camera>("LoadingCamera", root);
		camera.orthographic = true;
		scrAspectRatioOrtho fit = camera.gameObject.AddComponent<scrAspectRatioOrtho>();
		fit.orthoCamera = camera;
		fit.ipadScaleSprites = new GameObject[0];

		LoadingScreen(root);
		Add<LoadProfilerFinished>("LoadProfilerFinished", root);
	}

	const int LoadingHints = 3;

	/// <summary>
	/// The rotating part of a loading screen: one hint of several (the next one each time the screen
	/// is switched on), an information line that changes every third showing, the spinning wheel and
	/// the game's version.
	/// </summary>
	public static void LoadingScreen(GameObject parent)
	{
		scrHintRotator hints = Add<scrHintRotator>("LoadingHints", parent);
		hints.englishHints = new SpriteText[LoadingHints];
		for (int i = 0; i < LoadingHints; i++)
		{
			hints.englishHints[i] = Add<SpriteText>("Hint" + (i + 1), hints.gameObject);
		}

		scrInformationRotator information = Add<scrInformationRotator>("LoadingInformation", parent);
		information.label = information.gameObject.AddComponent<SpriteText>();
		information.infoStrings = new string[] { "(information 1)", "(information 2)" };

		Add<LoadingWheelSpinner>("LoadingWheel", parent);

		VersionScript version = Add<VersionScript>("Version", parent);
		version.m_SpriteText = version.gameObject.AddComponent<SpriteText>();
	}
}
