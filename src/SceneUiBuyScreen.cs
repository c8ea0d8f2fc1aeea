/// <summary>
/// Buy screen scene: on init it shows only the image that matches QnGlobals.gameNum (GAME_1, GAME_2
/// or GAME_3) and hides the other two, and any other value leaves all three as they were.
/// UnlockGame asks QnPurchasing to buy the full game, and ReturnToMainScreen loads the main menu.
/// </summary>
public class SceneUiBuyScreen : TSceneCode
{
	public QnElement game1Image;
	public QnElement game2Image;
	public QnElement game3Image;
	protected override void OnSerialize(int version, QnBinaryWriter writer)
	{
	}

	protected override void OnDeserialize(int version, QnBinaryReader reader)
	{
	}

	protected override void OnInit()
	{
		if (QnGlobals.gameNum == "GAME_1")
		{
			game2Image.Hide(0.0f, true);
			game3Image.Hide(0.0f, true);
			game1Image.Show(1.0f);
		}
		else if(QnGlobals.gameNum == "GAME_2")
		{
			game1Image.Hide(0.0f, true);
			game3Image.Hide(0.0f, true);
			game2Image.Show(1.0f);
		}
		else if (QnGlobals.gameNum == "GAME_3")
		{
			game1Image.Hide(0.0f, true);
			game2Image.Hide(0.0f, true);
			game3Image.Show(1.0f);
		}
	}

	protected override void OnOpen()
	{
	}

	protected override void OnUpdate()
	{
	}
	public void UnlockGame()
	{
		QnPurchasing.Instance.BuyFullGame();
    }
	public void ReturnToMainScreen()
	{
		game.SwitchScene("00_01_main_menu");

    }
}
