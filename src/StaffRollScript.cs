/*
 * Drives one image of the staff roll: SetRollState takes one CSV row, places, scales and rotates
 * the object, and starts loading its texture, which is left hidden. StaffRollManagerScript then
 * calls StartFade to play the fade-in TweenColor; OnEndFadeIn, when invoked, sets up and plays the
 * fade-out; CheckFadeState reports whether either tween is still enabled; and StopFade rewinds and
 * disables both.
 */
using System;
using System.Collections;
using GameManager;
using UnityEngine;


public class StaffRollScript : MonoBehaviour
{
	/// <summary>
	/// Column order of the CSV row passed to SetRollState; a row with fewer than nine columns
	/// throws when indexed.
	/// </summary>
	private enum ParamIndexName
	{
		TextureFileName,
		PlayStartFadeInSeconds,
		PlayAllTimeFadeIneconds,
		PlayStartFadeOutSeconds,
		PlayAllTimeFadeOuteconds,
		TextureDrawPosX,
		TextureDrawPosY,
		TextureDrawScale,
		TextureTurnAngle
	}
	
	/// <summary>
	/// Index into tweenColors: assumes the first TweenColor on the object is the fade-in and the
	/// second the fade-out.
	/// </summary>
	private enum FadeKind
	{
		FadeIn,
		FadeOut
	}

	private const float LOAD_TEXTURE_WAIT_TIME = 0.22f;
	private const string PREFIX_TEXTURE_PATH = "/Resources/script/Texture/";

	private UITexture uiTexture;
	private TweenColor[] tweenColors;


	//** StaffRollManagerScriptから取得するあるファイルから取り出したデータ **

	private string textureFileName;	//使用テクスチャのファイルの名前

	private float playStartFadeInSeconds;	//フェードアニメーションの開始までまで待ち時間	 

	private float playAllTimeFadeIneconds;	//フェードインにかかる時間

	private float playStartFadeOutSeconds;	//フェードインの終了からフェードアウト開始までの時間

	private float playAllTimeFadeOuteconds;	//フェードアウトにかかる時間

	private float textureDrawPosX;

	private float textureDrawPosY;

	private float textureDrawScale;
	
	private float textureTurnAngle;
	
	// Use this for initialization
	void Start ()
	{
		uiTexture = gameObject.GetComponent<UITexture>();
		tweenColors = gameObject.GetComponents<TweenColor>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// スタッフロールにて使用する状態のセッター
	/// </summary>
	/// <param name='strParams'>
	/// CSVファイルから取得した文字列を渡す(1行分)
	/// </param>
	public void SetRollState(string strParams)
	{

		// Example: a row "a.png,1,2,3,4,10,20,1.5,90" waits 1 s before a 2 s fade-in and places
		// the image at (10, 20) with scale 1.5, rotated 90 degrees about Z.
		string[] splitParams = strParams.Split(',');

		textureFileName				= splitParams[(int)ParamIndexName.TextureFileName];			
		playStartFadeInSeconds 		= float.Parse(splitParams[(int)ParamIndexName.PlayStartFadeInSeconds]);		 
		playAllTimeFadeIneconds 	= float.Parse(splitParams[(int)ParamIndexName.PlayAllTimeFadeIneconds]);		 
		playStartFadeOutSeconds 	= float.Parse(splitParams[(int)ParamIndexName.PlayStartFadeOutSeconds]);		 
		playAllTimeFadeOuteconds 	= float.Parse(splitParams[(int)ParamIndexName.PlayAllTimeFadeOuteconds]);		
		textureDrawPosX			 	= float.Parse(splitParams[(int)ParamIndexName.TextureDrawPosX]);			 	
		textureDrawPosY			 	= float.Parse(splitParams[(int)ParamIndexName.TextureDrawPosY]);				 
		textureDrawScale			= float.Parse(splitParams[(int)ParamIndexName.TextureDrawScale]);				 
		textureTurnAngle			= float.Parse(splitParams[(int)ParamIndexName.TextureTurnAngle]);

		transform.localPosition = new Vector3( textureDrawPosX, textureDrawPosY, 0 );		//指定位置
		transform.localScale = new Vector3(textureDrawScale, textureDrawScale, textureDrawScale);		//指定サイズ
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,textureTurnAngle));	//角度

		StartCoroutine(LoadTexture());	//テクスチャの読み込み開始
	}

	// ***** 追加 2014.01.13 スタッフロール終了のフェード対応 *****
	public bool CheckFadeState()
	{
		// True while either fade tween is enabled; the manager counts the roll finished only when
		// this is false for every image and the credit tween is off.
		bool enabled = false;
		foreach( var tweenColor in tweenColors)
			enabled |= tweenColor.enabled;
		
		return enabled;
	}

	public void StartFade()
	{	//トゥイーンの初期化
		// Re-enables the texture that LoadTexture disabled, then restarts the fade-in with its CSV
		// delay and duration.
		uiTexture.enabled = true;
		tweenColors[(int)FadeKind.FadeIn].delay = playStartFadeInSeconds;
		tweenColors[(int)FadeKind.FadeIn].duration = playAllTimeFadeIneconds;
		tweenColors[(int)FadeKind.FadeIn].tweenGroup = (int)FadeKind.FadeIn;
		tweenColors[(int)FadeKind.FadeIn].ResetToBeginning();
		tweenColors[(int)FadeKind.FadeIn].Play( true );
	}
	public void StopFade()
	{	//トゥイーンの一時停止
		tweenColors[(int)FadeKind.FadeIn].ResetToBeginning();
		tweenColors[(int)FadeKind.FadeIn].enabled = false;

		tweenColors[(int)FadeKind.FadeOut].ResetToBeginning();
		tweenColors[(int)FadeKind.FadeOut].enabled = false;
	}
	
	public void OnEndFadeIn()
	{	//トゥイーンの初期化
		// Configures the second TweenColor from the fade-out columns and plays it from the start.
		tweenColors[(int)FadeKind.FadeOut].delay = playStartFadeOutSeconds;
		tweenColors[(int)FadeKind.FadeOut].duration = playAllTimeFadeOuteconds;
		tweenColors[(int)FadeKind.FadeOut].tweenGroup = (int)FadeKind.FadeOut;
		tweenColors[(int)FadeKind.FadeOut].ResetToBeginning();
		tweenColors[(int)FadeKind.FadeOut].Play( true );
	}

	public void OnEndFadeOut()
	{
	}
	// ***** 追加 2014.01.13 スタッフロール終了のフェード対応 *****

	/// <summary>
	/// テクスチャを読み込む
	/// </summary>
	/// <returns>処理用のコルーチン</returns>
	private IEnumerator LoadTexture()
	{
		//パスの作成 
		string		path = PREFIX_TEXTURE_PATH + textureFileName;
		
		//アセットパスを指定 
		ResourceLoadForWWWScript resourceLoadForWWWScript	= gameObject.AddComponent<ResourceLoadForWWWScript>();
		// A new loader component is added per call; the path is PREFIX_TEXTURE_PATH plus the CSV
		// file name, e.g. "/Resources/script/Texture/" + "a.png".
		resourceLoadForWWWScript.Load( path, ResourceLoadForWWWScript.LoadType.Local );

		//取得待機 
		while( resourceLoadForWWWScript.IsAccess ) yield return 0;	
		
		//ロードしたテクスチャを取得し、初期化する
		Texture2D loadedTexture2D = resourceLoadForWWWScript.GetTexture2D();	
		// If no texture comes back, the previous texture and size stay; the image is hidden either
		// way.
		if (loadedTexture2D != null) {
			//オブジェクトにテクスチャをセット
			uiTexture.mainTexture = loadedTexture2D;
			//テクスチャのサイズかから、UITextureのサイズを初期化
			uiTexture.width = loadedTexture2D.width;
			uiTexture.height = loadedTexture2D.height;
			
		}
		
		// The image ends transparent and disabled so it stays hidden until StartFade.
		uiTexture.color = new Color(255, 255, 255, 0);

		//オブジェクトを非表示
		uiTexture.enabled = false;
	}
}
