/*
 * Loads background textures through a ResourceLoadForWWWScript component, either one image shown
 * on the UITexture of ObjBackgroud or every listed image cached for lookup. Each coroutine builds
 * the path as resourcePath plus a file name, waits a frame at a time until the loader finishes,
 * and then reads the texture. All of them share isLoadEnd and the loader component, so callers
 * poll IsLoadEnd to know when a result is ready.
 */
using UnityEngine;
using System.Collections;

public class BackgroundTextureManager : MonoBehaviour
{
    #region SerializeField
    [SerializeField] GameObject ObjBackgroud;

    [SerializeField] public Texture2D _texture;
    [SerializeField] public Texture2D[] _textures;
    [SerializeField] public string resourcePath = string.Empty;                                 // パスリソース
    /// <summary>
    /// Indexed by the numeric value of LocationType, so the order must match that enum.
    /// </summary>
    [SerializeField] public string[] _filenames;                                                // ファイル名リソース
    [SerializeField] public bool AutoLoad = false;                                              // 自動ロード

    /// <summary>
    /// Any load coroutine clears this at its start and sets it after its texture is read, so
    /// starting a second load clears it again.
    /// </summary>
    [SerializeField] private bool isLoadEnd = false;                                            // ロード完了フラグ
    [SerializeField]
    private GameManager.ResourceLoadForWWWScript resourceLoadForWWWScript = null;
    #endregion
    #region PUBLIC_VARIABLE
    //===============================================================
    /// <summary>
    /// ロード状態
    /// </summary>
    public bool IsLoadEnd
    {
        set { isLoadEnd = value; }
        get { return isLoadEnd; }
    }
    #endregion


    // Use this for initialization
    void Start()
    {
		if( AutoLoad ){
			// Shows the background for the player's current location.
			SetBackgroundID ( SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.LocationID );
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

    /// <summary>
    /// 背景設定
    /// </summary>
    /// <param name="ID">所属ID</param>
    public void SetBackgroundID(GameManager.LocationType ID)
    {
        // With no target object, no load starts and isLoadEnd keeps its previous value.
        if (ObjBackgroud == null)
        {
            return;
        }

        // ファイルロード
        StartCoroutine(ImageLoad(ID));
    }

    /// <summary>
    /// 画像ロード
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public IEnumerator ImageLoad(GameManager.LocationType ID)
    {
        isLoadEnd = false;
        if (resourceLoadForWWWScript == null)
        {
            resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        }

        resourceLoadForWWWScript.Load(resourcePath + _filenames[(int)ID]);
        // yield return 0 waits one frame between checks until the loader stops reporting access in
        // progress.
        while (resourceLoadForWWWScript.IsAccess)
        {
            yield return 0;
        }
        _texture = resourceLoadForWWWScript.GetTexture2D();
        ObjBackgroud.GetComponent<UITexture>().mainTexture = _texture;
        isLoadEnd = true;
    }

    public IEnumerator ImageLoadAll()
    {
        isLoadEnd = false;
        if (resourceLoadForWWWScript == null)
        {
            resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        }

        // Loads run one after another; for example two names fill _textures[0] and then
        // _textures[1].
        _textures = new Texture2D[_filenames.Length];
        for (int ii = 0; ii < _filenames.Length; ii++)
        {
            resourceLoadForWWWScript.Load(resourcePath + _filenames[ii]);
            while (resourceLoadForWWWScript.IsAccess)
            {
                yield return 0;
            }
            _textures[ii] = resourceLoadForWWWScript.GetTexture2D();
        }
        isLoadEnd = true;
    }

    public IEnumerator ImageLoad(string filename)
    {
        isLoadEnd = false;
        // Adds a new loader component on every call and stores it, so later ID-based loads reuse
        // this one.
        resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();

        resourceLoadForWWWScript.Load(resourcePath + filename);
        while (resourceLoadForWWWScript.IsAccess)
        {
            yield return 0;
        }
        _texture = resourceLoadForWWWScript.GetTexture2D();
        ObjBackgroud.GetComponent<UITexture>().mainTexture = _texture;
        isLoadEnd = true;
    }

    public Texture2D GetBackTexture(GameManager.LocationType ID)
    {
        // Null until ImageLoadAll has finished, and also while any other load has the shared flag
        // cleared.
        if (_textures == null || !isLoadEnd)
        {
            return null;
        }

        return _textures[(int)ID];
    }

}
