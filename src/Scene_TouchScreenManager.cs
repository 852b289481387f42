/*
 * Rearranges the touch scene UI whenever the screen manager reports a new orientation. Update
 * polls the orientation while UpdateFlag is set. A change runs SettingCharacter, which resets the
 * character view only in ModeFlag, and then SettingUi, which shows, hides, moves and scales a
 * fixed set of UI objects. Landscape shows the full UI at scale 1, while portrait hides the title,
 * background, touch buttons and several other buttons and shrinks the rest to 0.5.
 */
using UnityEngine;

public class Scene_TouchScreenManager : MonoBehaviour {

    public enum Direction
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// While this is false, orientation changes are not tracked, so a rotation made meanwhile is
    /// laid out on the first frame after it is set again.
    /// </summary>
    private         bool    bUpdateFlag = false;
    /// <summary>
    /// Gates SettingCharacter; without it only the UI is rearranged.
    /// </summary>
    private         bool    bModeFlag   = false;
    private         bool    bUseItemFlag = true;
    /// <summary>
    /// The last orientation that was laid out. Start sets it to 0, which matches none of the four
    /// handled orientations, so the first polled orientation other than 0 triggers a layout.
    /// </summary>
    private         ScreenOrientation   OrientationNow;
    /*  object  */
    [SerializeField]
    private         GameObject  oMainManager;
    /// <summary>
    /// Found by name in Start; if no object named CharacterManager exists, SettingCharacter skips
    /// the character reset.
    /// </summary>
    private         GameObject  ObjChara;
    [SerializeField]
    private         GameObject  ObjLifePoint;
    [SerializeField]
    private         GameObject  TalkButton;
    [SerializeField]
    private         GameObject  ItemButton;
    [SerializeField]
    private         GameObject  MoveButton;
    [SerializeField]
    private         GameObject  CollectionButton;
    [SerializeField]
    private         GameObject  StaminaButton;
    [SerializeField]
    private         GameObject  ObjTitle;
    [SerializeField]
    private         GameObject  ObjBackground;
    [SerializeField]
    private         GameObject  ObjLoveLevel;
    [SerializeField]
    private         GameObject  ObjLoveTotal;
    [SerializeField]
    private         GameObject  ObjScaleScroll;
    [SerializeField]
    private         GameObject  ObjBackgroundLand;
    [SerializeField]
    private         GameObject  CancelButtonLand;
    [SerializeField]
    private         GameObject  ObjLoveTotalLand;
    [SerializeField]
    private         GameObject  ObjEffcts;
    [SerializeField]
    private         GameObject  ObjUiTimer;
    [SerializeField]
    private         GameObject  EffLevelUp;
    /// <summary>
    /// Touch buttons shown only in landscape; ChangeCollectionTouchButton indexes into this array.
    /// </summary>
    [SerializeField]
    private         GameObject[]oTouchButton;

    public         bool  UpdateFlag 
    {
        get{
            return bUpdateFlag;
        }
        set{
            bUpdateFlag = value;
        }
    }
    public         bool  ModeFlag
    {
        get{
            return bModeFlag;
        }
        set{
            bModeFlag = value;
        }
    }
    public         bool  UseItemFlag
    {
        get{
            return bUseItemFlag;
        }
        set{
            bUseItemFlag = value;
            // Clearing the flag hides the item button at once. Setting it again does not show the
            // button; that waits for the next landscape layout.
            if(!bUseItemFlag 
            && ItemButton != null) {
                ItemButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Selects which main manager component SettingCharacter resets: Event_TouchMode when true,
    /// Scene_TouchMode otherwise.
    /// </summary>
    public  bool bCPMode;
    /// <summary>
    /// Scale of the shrunken portrait UI; GetUiScale returns it.
    /// </summary>
    private const float LandscapeUiScale = 0.5f;

	//-------------------
	void Start () 
    {
		bCPMode = false;
        UseItemFlag = true;                                               //アイテムの利用するか？

        ObjChara = GameObject.Find("CharacterManager"); 

        bUpdateFlag = true;
        OrientationNow = 0;
	}
	
    //--------------
	void Update () 
    {
        CheckSync();
	}

    //--------------------
    private void CheckSync()
    {
        // Polling is skipped entirely while UpdateFlag is false.
        if( !bUpdateFlag ) return;

        if( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation != OrientationNow ) {
            switch( SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation ) {
                case ScreenOrientation.LandscapeLeft:   
                case ScreenOrientation.LandscapeRight:
                    DirectionChange( Direction.Landscape ); 
                    break;

                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    DirectionChange( Direction.Portrait ); 
                    break;
            }
            
            // Stored even for orientations the switch does not handle, so those orientations do
            // not retrigger a layout every frame.
            OrientationNow = SingletonMonoBehaviourScript<GameManager.ScreenManagerScript>.instance.Orientation;
        }
    }

    //-------------------------
    private void DirectionChange( Direction direc )
    {
        switch( direc )
        {
            case Direction.Landscape:
               SettingCharacter( direc );
               SettingUi( direc );
               break;

            case Direction.Portrait:
               SettingCharacter( direc );
               SettingUi( direc );
               break;
        }
    }

    //------------------------
    private void SettingCharacter( Direction direc )
    {
        // Resets the zoom scroll bar to its middle, 0.5, and resets the main manager's move
        // position; both steps need ModeFlag and the character object.
        if( ObjChara != null && ModeFlag ) {
            ObjChara.GetComponent<CharacterManager>().SetTouchDisp( true );
            ObjScaleScroll.GetComponent<UIScrollBar>().value = 0.5f;
            if( oMainManager != null ) {
                if( !bCPMode ) {
                    oMainManager.GetComponent<Scene_TouchMode>().ResetMovePos();
                }
                else {
                    oMainManager.GetComponent<Event_TouchMode>().ResetMovePos();
                }
            }
        }
    }

    //-------------------------
    private void SettingUi( Direction direc )
    {
        //------------------------------------
        switch( direc ) {
        case Direction.Landscape:
            ObjLoveTotal.SetActive(true);

            ObjTitle.SetActive(true);
            ObjBackground.SetActive(true);
            StaminaButton.SetActive(true);
            TalkButton.SetActive(true);
            if( bUseItemFlag ) {
                ItemButton.SetActive(true);
            }
            MoveButton.SetActive(true);
            ObjLifePoint.SetActive(true);
            ObjLoveLevel.SetActive(true);
            CollectionButton.SetActive(true);
                for( int ii = 0; ii < oTouchButton.Length; ii++ ) {
                    oTouchButton[ii].SetActive(true);
                }
            ObjBackgroundLand.SetActive(false);
            CancelButtonLand.SetActive(false);
            ObjLoveTotalLand.SetActive(false);


            //----------------
            // UI座標移動
            //----------------
            TalkButton.transform.localPosition = new Vector3(-222.0f, 246.0f, 0.0f);
            ItemButton.transform.localPosition = new Vector3(  16.0f, -45.0f, 0.0f);
            MoveButton.transform.localPosition = new Vector3(  23.0f, -270.0f, 0.0f);
            ObjLifePoint.transform.localPosition = new Vector3( 374.0f, 273.0f, 0.0f);
            ObjLoveLevel.transform.localPosition = new Vector3( 498.0f, 189.0f, 0.0f);
            CollectionButton.transform.localPosition = new Vector3( 25.0f, -174.0f, 0.0f);
            ObjScaleScroll.transform.localPosition = new Vector3(  -500.0f, 30.0f, 0.0f);
            ObjUiTimer.transform.localPosition = new Vector3( 505.0f, 228.0f, 0.0f);

            //----------------
            // UI座標移動
            //----------------
            float   ScaleValue = LandscapeUiScale / LandscapeUiScale;         //UIグループのローカルスケール
            Vector3 tempScale  = new Vector3( ScaleValue, ScaleValue, 1 );
            ObjLifePoint.transform.localScale = tempScale;
            TalkButton.transform.localScale   = tempScale;
            ItemButton.transform.localScale   = tempScale;
            MoveButton.transform.localScale   = tempScale;
            CollectionButton.transform.localScale = tempScale;
            ObjLoveLevel.transform.localScale = tempScale;
            ObjEffcts.transform.localScale    = tempScale;
            ObjScaleScroll.transform.localScale = tempScale;
            ObjUiTimer.transform.localScale     = tempScale;
            EffLevelUp.transform.localScale     = new Vector3( 3.0f, 3.0f, 1.0f );

            break;

        //------------------------------------
        case Direction.Portrait:
            int iIndex = 0;
            ObjTitle.SetActive(false);
            ObjBackground.SetActive(false);
            ObjLoveTotal.SetActive(false);
            CollectionButton.SetActive(false);
            StaminaButton.SetActive(false);
            for( int ii = 0; ii < oTouchButton.Length; ii++ ) {
                oTouchButton[ii].SetActive(false);
            }

            // UiSetLand shows the life point, talk button, love level, ObjLoveTotalLand and move
            // button, and it hides the item button, ObjBackgroundLand and the cancel button. The
            // move button is hidden again right after, so portrait ends with it hidden.
            UiSetLand( iIndex );

            MoveButton.SetActive(false);
            //----------------
            // UI座標移動
            //----------------
            ScaleValue = LandscapeUiScale;
            Vector3 tempS = new Vector3( ScaleValue, ScaleValue, 1 );
            ObjLifePoint.transform.localPosition = new Vector3( -120.0f, 300.0f, 0.0f);
            ObjLifePoint.transform.localScale = tempS;
            ObjLoveLevel.transform.localPosition = new Vector3(  152.0f, 302.0f, 0.0f);
            ObjLoveLevel.transform.localScale = tempS;
            ObjBackgroundLand.transform.localPosition = new Vector3( -29.0f, 300.0f, 0.0f);
            TalkButton.transform.localPosition = new Vector3( -278.0f, 209.0f, 0.0f);
            TalkButton.transform.localScale = tempS;
            MoveButton.transform.localPosition = new Vector3( -525.0f, 230.0f, 0.0f);
            MoveButton.transform.localScale = tempS;
            ItemButton.transform.localPosition = new Vector3( -402.0f, 233.0f, 0.0f);
            ItemButton.transform.localScale = tempS;
            CancelButtonLand.transform.localPosition = new Vector3(150.0f, 294.0f, 0.0f);
            CancelButtonLand.transform.localScale = tempS;
            ObjLoveTotalLand.transform.localPosition = new Vector3(-53.0f, 264.0f, 0.0f);
            ObjLoveTotalLand.transform.localScale = tempS;
            ObjEffcts.transform.localScale        = tempS;
            ObjScaleScroll.transform.localPosition = new Vector3( -160.0f,  122.0f, 0.0f);
            ObjScaleScroll.transform.localScale = new Vector3( 0.7f, 0.7f, 1.0f );
            ObjUiTimer.transform.localPosition = new Vector3( -82.0f, 278.0f, 0.0f);
            ObjUiTimer.transform.localScale     = tempS;
            EffLevelUp.transform.localScale     = new Vector3( 1.5f, 1.5f, 1.0f );

            break;
        }
    }

    //-------------------
    public void UiSetLand( int type )
    {
        // Sets the portrait visibility; the item button is hidden here regardless of UseItemFlag.
        ObjBackgroundLand.SetActive(false);
        ObjLifePoint.SetActive(true);
        TalkButton.SetActive(true);
        ObjLoveLevel.SetActive(true);
        ObjLoveTotalLand.SetActive(true);
        CancelButtonLand.SetActive(false);
        ItemButton.SetActive(false);
        MoveButton.SetActive(true);
    }
    /// <summary>
    /// Both button handlers restore the same portrait visibility through UiSetLand.
    /// </summary>
    public void PushButtonClic()
    {
        UiSetLand( 0 );
    }
    public void CloseButtonClic()
    {
        UiSetLand( 0 );
    }
    public float GetUiScale()
    {
        return LandscapeUiScale;
    }

    //------------------
    public void ChangeCollectionTouchButton( int no )
    {
        // Appends "b" to the current sprite name for both the displayed sprite and the normal
        // sprite, so a name x becomes xb and a second call gives xbb. no must be a valid index
        // into oTouchButton.
        string sBkName = oTouchButton[no].GetComponent<UISprite>().spriteName;
        oTouchButton[no].GetComponent<UISprite>().spriteName            = sBkName + "b";
        oTouchButton[no].GetComponent<UIButton>().normalSprite          = sBkName + "b";
    }

}
