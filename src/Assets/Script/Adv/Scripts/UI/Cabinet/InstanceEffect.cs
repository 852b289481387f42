/*
 * Pools NGUI sprite-animation effects under a parent object and keeps them in step with the
 * minigame state. Play reuses the first inactive pooled instance, resetting its animation, or
 * instantiates a new one, then positions it. Each Update reads the minigame state. Pause and Start
 * pause playing effects, Clear stops all, and GameOver also stops all unless enableGameOver is
 * set; leaving a paused state resumes them. In any other frame, finished effects are deactivated
 * so CheckList can hand them out again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトの生成と使い回し
/// </summary>
public class InstanceEffect : MonoBehaviour
{
    public GameObject effect;
    public GameObject parent;
    /// <summary>
    /// When true, the UISpriteAnimation is looked up among the instance's children, and the object
    /// switched on and off is that component's parent.
    /// </summary>
    public bool inChild;
    /// <summary>
    /// When true, a GameOver state no longer stops the effects; only Clear does.
    /// </summary>
    public bool enableGameOver;

    /// <summary>
    /// One entry per instantiated effect. Nothing removes entries, so the pool grows to the most
    /// effects active at one time.
    /// </summary>
    private List<UISpriteAnimation> effectList;
    /// <summary>
    /// Set during Pause or Start so that the first frame in another state resumes the effects once.
    /// </summary>
    private bool isPause;

    private void Awake()
    {
        effectList = new List<UISpriteAnimation>();
    }

    private void Start()
    {
        // The list is created in Awake and is still empty here, so Stop returns at once.
        Stop();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        isPause = false;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        //リストが0の場合
        if (effectList.Count == 0)
        {
            return;
        }
        //StateGame = Start,Pauseで処理
        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.
            instance.StateGame ==
                MinigameManager.GameState.Pause ||
            SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.
            instance.StateGame ==
                MinigameManager.GameState.Start)
        {
            // Runs every frame of Pause/Start and returns before the cleanup loop, which would
            // otherwise deactivate any effect whose isPlaying is false.
            isPause = true;
            Pasue();
            return;
        }
        else if (enableGameOver == false)
        {
            if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.
                 instance.StateGame ==
                    MinigameManager.GameState.Clear ||
                SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.
                 instance.StateGame ==
                    MinigameManager.GameState.GameOver)
            {
                Stop();
                return;
            }
            else if (isPause == true)
            {
                // The resume frame also returns early and skips the cleanup loop.
                isPause = false;
                Resume();
                return;
            }
        }
        else if (enableGameOver == true)
        {
            if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.
                 instance.StateGame == MinigameManager.GameState.Clear)
            {
                Stop();
                return;
            }
            else if (isPause == true)
            {
                isPause = false;
                Resume();
                return;
            }
        }

        //オブジェクトがアクティブ、更にアニメーションが終了してるかどうか
        for (int i = 0; i < effectList.Count; i++)
        {
            // Switching off an effect whose animation has stopped is what makes it available to
            // CheckList again.
            if (inChild == false)
            {
                if (effectList[i].gameObject.activeSelf == true &&
                    effectList[i].isPlaying == false)
                {
                    effectList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (effectList[i].transform.parent.gameObject.activeSelf == true
                    && effectList[i].isPlaying == false)
                {
                    effectList[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// エフェクトプレイ
    /// </summary>
    /// <param name="pos"></param>
    public void Play(Vector3 pos)
    {
        Play(pos, false);
    }

    /// <summary>
    /// エフェクトプレイ
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isLocal"></param>
    public void Play(Vector3 pos, bool isLocal)
    {
        // The first call and a fully used pool both instantiate a new effect; fresh instances are
        // not rewound, while reused ones are reset below.
        GameObject obj = null;

        //初回
        if (effectList.Count == 0)
        {
            //エフェクトをnewして
            obj = NGUITools.AddChild(parent, effect);

            // isLocal picks a world position or a position relative to the new object's parent.
            if (isLocal == false)
            {
                //座標をセットして
                obj.transform.position = pos;
            }
            else
            {
                //座標をセットして
                obj.transform.localPosition = pos;
            }

            //リストに登録.

            if (inChild == false)
            {
                effectList.Add(obj.GetComponent<UISpriteAnimation>());
            }
            else
            {
                effectList.Add(obj.GetComponentInChildren<UISpriteAnimation>());
            }

        }
        //初回でない場合
        else
        {
            //非アクティブのエフェクトが存在するかチェック.
            obj = CheckList();

            if (obj == null)
            {
                //新たに生成して
                obj = NGUITools.AddChild(parent, effect);

                if (isLocal == false)
                {
                    //座標をセットして
                    obj.transform.position = pos;
                }
                else
                {
                    obj.transform.localPosition = pos;
                }


                //リストに登録.
                if (inChild == false)
                {
                    effectList.Add(obj.GetComponent<UISpriteAnimation>());
                }
                else
                {
                    effectList.Add(obj.GetComponentInChildren<UISpriteAnimation>());
                }

            }
            //使い回せるものがあった場合
            else
            {
                //アクティブして
                obj.SetActive(true);

                if (isLocal == false)
                {
                    //座標をセットして
                    obj.transform.position = pos;
                }
                else
                {
                    //座標をセットして
                    obj.transform.localPosition = pos;
                }

                //エフェクト開始
                if (inChild == false)
                {
                    // Rewinds the reused animation so it plays again from its first frame.
                    obj.GetComponent<UISpriteAnimation>().ResetToBeginning();
                }
                else
                {
                    obj.GetComponentInChildren<UISpriteAnimation>().ResetToBeginning();
                }

            }
        }
    }

    /// <summary>
    /// リストチェック
    /// </summary>
    /// <returns>見つかったらそのオブジェクト、見つからなかったらnull</returns>
    private GameObject CheckList()
    {
        // Returns the first inactive entry in list order, or null when every entry is active or
        // the list is empty.
        for (int i = 0; i < effectList.Count; i++)
        {
            if (inChild == false)
            {
                if (effectList[i].gameObject.activeSelf == false)
                {
                    return effectList[i].gameObject;
                }
            }
            else
            {
                if (effectList[i].transform.parent.gameObject.activeSelf == false)
                {
                    return effectList[i].transform.parent.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 再開
    /// </summary>
    public void Resume()
    {
        //リストが0の場合
        if (effectList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < effectList.Count; i++)
        {
            if (inChild == false)
            {
                if (effectList[i].gameObject.activeSelf == true
                    && effectList[i].isPlaying == false)
                {
                    // Restarts every active effect that is not playing, which includes those
                    // paused by Pasue.
                    effectList[i].Play();
                }
            }
            else
            {
                if (effectList[i].transform.parent.gameObject.activeSelf == true
                    && effectList[i].isPlaying == false)
                {
                    effectList[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    public void Pasue()
    {
        //リストが0の場合
        if (effectList.Count == 0)
        {
            return;
        }


        // Only active, playing effects are paused; inactive pool entries are left alone.
        for (int i = 0; i < effectList.Count; i++)
        {
            if (inChild == false)
            {
                if (effectList[i].gameObject.activeSelf == true &&
                    effectList[i].isPlaying == true)
                {
                    effectList[i].Pause();
                }
            }
            else
            {
                if (effectList[i].transform.parent.gameObject.activeSelf == true
                    && effectList[i].isPlaying == true)
                {
                    effectList[i].Pause();
                }
            }
        }
    }

    /// <summary>
    /// エフェクトを止める
    /// </summary>
    public void Stop()
    {
        //リストが0の場合
        if (effectList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < effectList.Count; i++)
        {
            if (inChild == false)
            {
                // Stop only deactivates objects; the entries stay in the pool and are reused by
                // later Play calls.
                if (effectList[i].gameObject.activeSelf == true)
                {
                    effectList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (effectList[i].transform.parent.gameObject.activeSelf == true)
                {
                    effectList[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }
}
