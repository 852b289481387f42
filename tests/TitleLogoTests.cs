// 起動からタイトルロゴ、タイトルへ
using System.Reflection;
using UnityEngine;
using Xunit;

public class TitleLogoTests : GameTest
{
	[Fact]
	public void StartShowsLogosThenGoesToTitle() {
		// Only the logo scene is loaded directly, so the title scene has to be reached by the logo
		// script's own scene change.
		EngineHost.LoadFirstScene("Scene_TitleLogo");
		EngineHost.Frame();
		Command("wait 2");
		Command("click");
		Command("wait 3");
		// Carriage returns are stripped so that the comparison holds for both CRLF and LF output.
		Assert.Equal("scene: Scene_Title\n", Command("scene").Replace("\r", ""));
		// Exactly these two loads, in this order, show that the click did not load the title scene
		// a second time.
		Assert.Equal(new[] { "Scene_TitleLogo", "Scene_Title" }, loadedScenes);
		Assert.Empty(EngineHost.Exceptions);
	}

	// シーンデータの時間を入れると、タップで次のロゴ、もう一度でタイトルへ
	[Fact]
	public void TapSkipsToNextLogoAndSecondTapChangesScene() {
		EngineHost.LoadFirstScene("Scene_TitleLogo");
		var logo = Object.FindObjectOfType<Scene_TitleLogoScript>();
		// The private timing fields are overwritten before any frame runs. The long show time
		// keeps the first logo up after two seconds, so only a tap can move on.
		Set(logo, "betweenTimeShowLogo", 0.5f);
		Set(logo, "fadeTimeShowLogo", 0.5f);
		Set(logo, "showTimeLogo", 10f);
		TweenAlpha first = Get<TweenAlpha>(logo, "tweenAlphaLogoEldaTra");
		TweenAlpha second = Get<TweenAlpha>(logo, "tweenAlphaLogoLive2D");
		// Both tweens start from zero, so a value of 1 below means a complete fade-in.
		first.from = second.from = 0f;
		EngineHost.Run(2f);
		Assert.Equal(first, Get<TweenAlpha>(logo, "tweenAlphaWork"));
		Assert.Equal(1f, first.value, 3);		// 1枚目が表示されたまま

		Command("click");
		Assert.Equal(second, Get<TweenAlpha>(logo, "tweenAlphaWork"));
		// The tap points the first tween at zero and makes the second one the working tween.
		Assert.Equal(0f, first.to);
		EngineHost.Run(2f);
		Assert.Equal(1f, second.value, 3);		// 2枚目がフェードイン
		Assert.Equal(new[] { "Scene_TitleLogo" }, loadedScenes);

		Command("click");
		EngineHost.Run(1f);
		Assert.Equal("Scene_Title", Application.loadedLevelName);
		Assert.Equal("Scene_Title", GameManager.SceneManagerScript.instance.NowScene);
	}

	/// <summary>
	/// Both helpers reach non-public instance fields by name. A wrong name makes GetField return
	/// null, and the following call throws.
	/// </summary>
	static void Set(object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
	static T Get<T>(object target, string field) {
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
