/// <summary>
/// .*** Page No Manager Script ***.
/// 
/// ※注意※
/// スレッド表示時 ページ番号、ページング機能の処理。
/// ・ページ番号表示機能
/// ・ページ番長手動遷移機能
/// </summary>
using UnityEngine;
using System.Collections.Generic;


namespace GameManager
{
	/// <summary>
	/// Builds NGUI page-number labels and page-link buttons under grid objects; every builder first
	/// empties its target grid, so calling it again on a page change replaces the old widgets
	/// instead of adding to them.
	/// </summary>
	public class PageNoManagerScript : SingletonMonoBehaviourScript<PageNoManagerScript> 
	{
		//--------------------------------------
        // 定数.
        //--------------------------------------
        // ページナビゲーションの最初へのリンク文字列.
        const string PAGE_FIRST_STR = "<<";
        // ページナビゲーションの最後へのリンク文字列.
        const string PAGE_LAST_STR = ">>";
        // 初期ページ.
        const int DEFAULT_PAGE_NO = 1;

		//-----------------------------------------------------
		// ページ横方向：縦方向.:.
		//-----------------------------------------------------
		public enum PaginngDirectsion
		{
			Horizontal      , // ページ番号等を横並びにする.
			Vertical          // ページ番号等を縦並びにする.
		}

		//--------------------------------------
		// シリアライズ変数.
		//--------------------------------------
		// ページングリンクの表示範囲.
        [SerializeField]
        private int rangePagingLinkRange;
		// ページングリンク フォントサイズ.
        [SerializeField]
        private int papgingLinkFontSize;
		// 本文エリアの上下間隔.
        [SerializeField]
        private int marginSize;
		// 本文エリアの左右マージン.
        [SerializeField]
        private int marginSizeHorizontal;
		// ページ番号ラベル prefab.
        [SerializeField]
        private GameObject prefabLabelPageNo;
		// ページリンクボタン prefab.
        [SerializeField]
        private GameObject prefabButtonPageLink;
		// ページングリンク 上側グリッド.
        [SerializeField]
        private GameObject gridPagingUp;
		// ページングリンク 下側グリッド.
        [SerializeField]
        private GameObject gridPagingDown;
		
		//--------------------------------------
		// 初期化.
		//--------------------------------------
		void Start ()
		{
		}

		void Update ()
		{
		}

		/// <summary>
		/// CreatePageNo ページ番号作成.
		/// </summary>
		public void CreatePageNo
		(
            GameObject gridPageNo       ,
			int curPageNo               , 
			int maxPageNo
			)
		{
			// Clears earlier labels so that after this call the grid holds just the three labels
			// built below.
			DetachGridRootChildObject( gridPageNo, true );
			
			// Three labels are made: current page, a slash, then the total. UIGrid.Reposition at
			// the end lays them out, so page 3 of 7 reads 3 / 7 with the current number red and
			// the total green.
			GameObject newObj = (GameObject)GameObject.Instantiate( prefabLabelPageNo ) as GameObject;
			newObj.transform.parent = gridPageNo.transform;
			newObj.transform.localScale = Vector3.one;
			UILabel lb = newObj.GetComponent<UILabel>();
			lb.text = curPageNo.ToString();
			lb.color = Color.red;
			// The current number is pivoted on its right edge and the total below on its left
			// edge, with the slash between them.
			lb.pivot = UIWidget.Pivot.Right;
			
			GameObject newObj2 = (GameObject)GameObject.Instantiate( prefabLabelPageNo ) as GameObject;
			newObj2.transform.parent = gridPageNo.transform;
			newObj2.transform.localScale = Vector3.one;
			lb = newObj2.GetComponent<UILabel>();
			lb.text = "/";
			lb.color = Color.black;
			
			GameObject newObj3 = (GameObject)GameObject.Instantiate( prefabLabelPageNo ) as GameObject;
			newObj3.transform.parent = gridPageNo.transform;
			newObj3.transform.localScale = Vector3.one;
			lb = newObj3.GetComponent<UILabel>();
			lb.text = maxPageNo.ToString();
			lb.color = Color.green;
			lb.pivot = UIWidget.Pivot.Left;
			
			gridPageNo.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// DestroyPageNoChild  ページ番号子要素を破棄.
		/// </summary>
		public void DestroyPageNoChild( GameObject gridPageNo )
		{
			// Each child is detached before Destroy because Unity destroys objects only at the end
			// of the frame; without the detach childCount would not drop and this loop would never
			// end.
			while( gridPageNo.transform.childCount>0 )
			{
				GameObject obj = gridPageNo.transform.GetChild(0).gameObject;
				obj.transform.parent = null;
				Destroy( obj );
			}
		}

		/// <summary>
		/// CreatePagingLinkSerialNumber.
        /// </summary>
		public void CreatePagingLinkSerialNumber
		(
			GameObject rootPageLink         ,
			int curPageNo                   , // 現在のスレッドのページ.
			int minThreadPageNo             , // 最小ページ.
			int maxThreadPageNo             , // 最大ページ.
			string methodName               , // 呼ぶべきメソッド名.
			MonoBehaviour myThis            , // メソッドを呼ぶ対象.
			PaginngDirectsion dir             // ページ番号の並び方向.
		)
		{	
			// The up and down grids are shared fields cleared on every call, whichever root is
			// passed, so only one set of serial-number links exists at a time.
			DetachGridRootChildObject(rootPageLink, true);
			DetachGridRootChildObject(gridPagingUp, true);
			DetachGridRootChildObject(gridPagingDown, true);
			
			// Window of links around the current page, clamped to the thread's range. Example:
			// current 5, range 3, min 1, max 6 gives start 2 and last 6, so 2, 3 and 4 go to the
			// up grid, 5 to the root and 6 to the down grid.
			int pagingStart = Mathf.Clamp( curPageNo - rangePagingLinkRange, minThreadPageNo, maxThreadPageNo );
			int pagingLast = Mathf.Clamp( curPageNo + rangePagingLinkRange, minThreadPageNo, maxThreadPageNo );

			// 現在のページNo作成
			GameObject newObj = (GameObject)GameObject.Instantiate( prefabButtonPageLink, Vector3.zero, Quaternion.identity ) as GameObject;
			newObj.transform.parent = rootPageLink.transform;
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			// The button prefab must have a child named LinkNo carrying a UILabel, and a
			// PagingLinkScript on its root; PageNo is stored on the button, which SetEventListener
			// passes to the callback.
			UILabel linkText = newObj.transform.FindChild( "LinkNo" ).gameObject.GetComponent<UILabel>();
			linkText.text = curPageNo.ToString();
			PagingLinkScript script = newObj.GetComponent<PagingLinkScript>();
			script.PageNo = curPageNo;
			linkText.fontSize = papgingLinkFontSize;
			linkText.color = Color.red;
			SetEventListener( newObj, myThis, methodName );
			
			int i = 0;
			int cnt = 1;
			
			// ターゲットページから若い順に設置
			for( i=pagingStart, cnt=1; i<curPageNo; i++, cnt++ )
			{
				if( i!=curPageNo && 0 < i )
				{
					newObj = null;
					
					
					newObj = (GameObject)GameObject.Instantiate( prefabButtonPageLink ) as GameObject;
					newObj.transform.parent = gridPagingUp.transform;
					newObj.transform.localScale = Vector3.one;
					newObj.transform.localPosition = Vector3.zero;
					linkText = newObj.transform.FindChild( "LinkNo" ).gameObject.GetComponent<UILabel>();
					linkText.text = i.ToString();
					script = newObj.GetComponent<PagingLinkScript>();
					script.PageNo = i;
					linkText.fontSize = papgingLinkFontSize;
					linkText.color = Color.blue;
					SetEventListener(newObj, myThis, methodName);
				}
			}
			
			// ターゲットページから古い順に設置
			for( i=curPageNo, cnt=1; i<=pagingLast; i++, cnt++ )
			{
				if( i!=curPageNo && 0 < i )
				{
					newObj = null;
					
					
					newObj = (GameObject)GameObject.Instantiate( prefabButtonPageLink ) as GameObject;
					newObj.transform.parent = gridPagingDown.transform;
					newObj.transform.localScale = Vector3.one;
					newObj.transform.localPosition = Vector3.zero;
					linkText = newObj.transform.FindChild( "LinkNo" ).gameObject.GetComponent<UILabel>();
					linkText.text = i.ToString();
					script = newObj.GetComponent<PagingLinkScript>();
					script.PageNo = i;
					linkText.fontSize = papgingLinkFontSize;
					linkText.color = Color.blue;
					SetEventListener(newObj, myThis, methodName);
				}
			}

			UIGrid pagingUpGrid = gridPagingUp.GetComponent<UIGrid>();
			UIGrid pagingDownGrid = gridPagingDown.GetComponent<UIGrid>();
			// Vertical stacks both grids, with the up grid anchored at its bottom and the down
			// grid at its top; Horizontal anchors the up grid at its right and the down grid at
			// its left.
			if( dir==PaginngDirectsion.Vertical )
			{
				
				pagingUpGrid.arrangement = UIGrid.Arrangement.Vertical;
				pagingUpGrid.pivot = UIWidget.Pivot.Bottom;
				pagingDownGrid.arrangement = UIGrid.Arrangement.Vertical;
				pagingDownGrid.pivot = UIWidget.Pivot.Top;
			}
			else
			if( dir==PaginngDirectsion.Horizontal )
			{
				pagingUpGrid.arrangement = UIGrid.Arrangement.Horizontal;
				pagingUpGrid.pivot = UIWidget.Pivot.Right;
				pagingDownGrid.arrangement = UIGrid.Arrangement.Horizontal;
				pagingDownGrid.pivot = UIWidget.Pivot.Left;	
			}

			pagingDownGrid.Reposition();
			pagingUpGrid.Reposition();
		}


		/// <summary>
		/// CreatePagingLink ページング機能作成.
		/// </summary>
		public void CreatePagingLink(
			GameObject rootPageLink ,
			int curPageNo			,
			int minThreadPageNo		,
			int maxThreadPageNo		,
			string methodName       ,
			MonoBehaviour myThis
			)
		{
			// Only rootPageLink is cleared here, so this first/last pair can coexist with the
			// serial-number links in the shared up and down grids.
			DetachGridRootChildObject(rootPageLink, true);
			
			GameObject newObj = (GameObject)GameObject.Instantiate( prefabButtonPageLink ) as GameObject;
			newObj.transform.parent = rootPageLink.transform;
			newObj.transform.localScale = Vector3.one;
			
			UILabel linkText = newObj.transform.FindChild( "LinkNo" ).gameObject.GetComponent<UILabel>();
			// The << button jumps to minThreadPageNo and >> to maxThreadPageNo; unlike the
			// numbered links, the font size is left as the prefab sets it.
			linkText.text = PAGE_FIRST_STR;
			linkText.color = Color.red;
			PagingLinkScript script = newObj.GetComponent<PagingLinkScript>();
			script.PageNo = minThreadPageNo;
			SetEventListener(newObj, myThis, methodName);
			
			GameObject newObj2 = (GameObject)GameObject.Instantiate( prefabButtonPageLink ) as GameObject;
			newObj2.transform.parent = rootPageLink.transform;
			newObj2.transform.localScale = Vector3.one;
			linkText = newObj2.transform.FindChild( "LinkNo" ).gameObject.GetComponent<UILabel>();
			linkText.text = PAGE_LAST_STR;
			linkText.color = Color.red;
			script = newObj2.GetComponent<PagingLinkScript>();
			script.PageNo = maxThreadPageNo;
			SetEventListener(newObj2, myThis, methodName);
			
			rootPageLink.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// DetachGridRootChildObject 親から外しつつ.保存しない場合は破棄.
		/// </summary>
		public void DetachGridRootChildObject( GameObject rootObject, bool deleteFlag )
		{
			// A null root is ignored. Each child is unparented first so childCount drops at once
			// even though Destroy is deferred; with deleteFlag false the children survive but are
			// left at the scene root.
			if( rootObject != null )
			{
				while( rootObject.transform.childCount > 0 )
				{
					GameObject obj = rootObject.transform.GetChild( 0 ).gameObject;
					obj.transform.parent = null;
				
					if( deleteFlag )
					{
						Destroy( obj );
					}
				}
				rootObject.transform.DetachChildren();
			}
		}


		/// <summary>
		/// SetEventListener ボタンイベント 設置.
		/// </summary>
		public void SetEventListener( GameObject objTartget, MonoBehaviour myDel, string methodName  )
		{			
			if( objTartget != null )
			{
				// Replaces the button's whole onClick list with one delegate, so earlier listeners
				// are dropped. The named method's first parameter receives the button GameObject,
				// so that method needs at least one parameter for parameters[0] to exist.
				UIButton btn = objTartget.GetComponent<UIButton>();
				List<EventDelegate> onClick = new List<EventDelegate>();
				EventDelegate dlg = new EventDelegate();
				dlg.target = myDel;
				// 呼び出してもらいたいmethodを指定
				dlg.methodName = methodName;                
				onClick.Add(dlg);	
				EventDelegate.Parameter param = dlg.parameters[0];
				param.obj = objTartget;
				
				btn.onClick = onClick;	
			}
		}
	}
}
