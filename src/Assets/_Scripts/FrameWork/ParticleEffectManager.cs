/*
 * Spawns particle effects from two prefab tables, one for one-shot effects and one for looping
 * effects, as a singleton component. Each spawned object is kept in the matching list so it can be
 * played, paused, stopped, sped up or destroyed on its own, per list or all together. Every create
 * overload instantiates by enum index, then a shared setup step parents the object, applies render
 * order and the current playback speed, and zeroes its local position before any position
 * override. Update removes finished one-shot effects each frame and clears everything once the
 * total particle count passes a cap. OnInitialize caches the screen orientation and half-size,
 * which GetWindowSidePosition uses to place looping effects at the window edges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameManager
{
	public class ParticleEffectManager : SingletonMonoBehaviourScript<ParticleEffectManager> {

		/// <summary>
		/// Update checks this cap with a strict greater-than: 500 live particles are tolerated, but
		/// 501 destroys every tracked effect, looping ones included.
		/// </summary>
		private const int MAX_ACTIVE_PARTICLE_NUM = 500;
		/// <summary>
		/// Applied only by the setup overload without Depth; the Depth overload leaves sortingOrder
		/// as the prefab has it.
		/// </summary>
		private const int EFFECT_SORTINGORDER = 2;
		/// <summary>
		/// These margins are added to the half screen sizes in GetWindowSidePosition, so edge
		/// positions land past the cached half-screen extents; the larger margin goes to whichever
		/// axis uses the cached landscape width.
		/// </summary>
		private const float ADJUST_LARGE_POS = 100.0f;
		private const float ADJUST_SMALL_POS = 50.0f;

		/// <summary>
		/// Indexed by casting OneShotEffectID to int, so the array order must match the enum; an ID
		/// past the end throws an index exception before anything is instantiated.
		/// </summary>
		[SerializeField] GameObject[] OneShotEffectPrefabs = null;
		[SerializeField] GameObject[] LoopEffectPrefabs    = null;

		/// <summary>
		/// Holds the spawned one-shot effects; Update destroys and removes any entry whose
		/// non-looping system is no longer alive. Entries in the loop list leave only through
		/// EffectDestroy, the list-wide destroy calls or the stop-destroy coroutine.
		/// </summary>
		[SerializeField] List<GameObject> OneShotEffectList = null;
		[SerializeField] List<GameObject> LoopEffectList    = null;

		/// <summary>
		/// Used whenever a create call passes a null Parent, so it must be assigned before such
		/// calls.
		/// </summary>
		[SerializeField] GameObject DefaultParent           = null;

		/// <summary>
		/// Captured once in OnInitialize; GetWindowSidePosition does not see later rotations until
		/// OnInitialize runs again.
		/// </summary>
		[SerializeField] ScreenOrientation curScreenOrientation;
		[SerializeField] float HalfLandscapeScreenWidth;
		[SerializeField] float HalfLandscapeScreenHeight;

		/// <summary>
		/// Shared speed copied into every newly created effect; SetAllEffectPlayBackSpeed replaces
		/// it.
		/// </summary>
		float PlayBackSpeed = 1.0f;

		// エフェクト作成のスイッチ
		public bool EffectCreateSwicth = true;

		#region 便利メソッド
		
		/// <summary>
		/// Returns the given parent's transform, or DefaultParent's transform when Parent is null.
		/// </summary>
		Transform CheckDefaultParent(GameObject Parent){
			if(Parent == null){
				return DefaultParent.transform;
			}

			return Parent.transform;
		}

		/// <summary>
		/// SetParent keeps the world position by default, so localPosition is zeroed afterwards to
		/// put the effect at the parent's origin; callers that want another spot overwrite the
		/// position after this call.
		/// </summary>
		void SettingCreatedEffect(GameObject effect, GameObject Parent){
			effect.transform.SetParent(CheckDefaultParent(Parent));
			effect.particleSystem.renderer.sortingOrder = EFFECT_SORTINGORDER;
			effect.particleSystem.playbackSpeed = PlayBackSpeed;
			effect.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Variant for layered effects: instead of setting sortingOrder it adds Depth to the
		/// material's render queue, so a queue of 3000 with Depth 5 becomes 3005. Reading
		/// renderer.material gives the effect its own material instance, so the prefab's shared
		/// material is not shifted.
		/// </summary>
		void SettingCreatedEffect(GameObject effect, GameObject Parent, int Depth){
			effect.transform.SetParent(CheckDefaultParent(Parent));
			effect.particleSystem.renderer.material.renderQueue += Depth;
			effect.particleSystem.playbackSpeed = PlayBackSpeed;
			effect.transform.localPosition = Vector3.zero;
		}

		#endregion


		#region Create OneShotEffect 

		// エフェクトの作成
		// OneShot
		// ID: 作成するエフェクトのID
		// 基本的なエフェクトの作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}

			// The enum value is used as the array index, and the new object joins
			// OneShotEffectList so Update can destroy it once it finishes. When the switch is off,
			// nothing is spawned or tracked.
			GameObject effect = Instantiate(OneShotEffectPrefabs[(int)ID]) as GameObject;

			SettingCreatedEffect(effect, Parent);

			OneShotEffectList.Add(effect);
		}

		// OneShot
		// ID: 作成するエフェクトのID
		// DelayTime: エフェクトの遅延再生
		// 遅延再生が必要なエフェクトの作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, float DelayTime){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}	

			GameObject effect = Instantiate(OneShotEffectPrefabs[(int)ID]) as GameObject;
			// The delay is set before setup, so the system waits DelayTime seconds after it starts
			// before emitting.
			effect.particleSystem.startDelay = DelayTime;

			SettingCreatedEffect(effect, Parent);

			OneShotEffectList.Add(effect);
		}


		// OneShot
		// ID   : 作成するエフェクトのID
		// Pos  : エフェクト再生位置
		// world: true:ワールド座標, false:ローカル座標
		// 指定位置に表示するエフェクトを作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, Vector3 AdjustPos, bool World){
			
			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}			

			GameObject effect = Instantiate(OneShotEffectPrefabs[(int)ID]) as GameObject;

			SettingCreatedEffect(effect, Parent);

			// Parenting has already happened here. With World true, the effect gets an absolute
			// scene position while staying a child of Parent; with World false, AdjustPos is an
			// offset from the parent's origin.
			if(World){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}

			OneShotEffectList.Add(effect);			
		}

		// OneShot
		// ID   : 作成するエフェクトのID
		// Pos  : エフェクト再生位置
		// world: true:ワールド座標, false:ローカル座標
		// DelayTime: エフェクトの遅延再生
		// 遅延再生が必要で指定位置に表示するエフェクトを作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, Vector3 AdjustPos, bool world, float DelayTime){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}			

			GameObject effect = Instantiate(OneShotEffectPrefabs[(int)ID]) as GameObject;
			effect.particleSystem.startDelay = DelayTime;

			SettingCreatedEffect(effect, Parent);

			// 親の位置からの調整
			effect.transform.localPosition = Vector3.zero;

			if(world){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}

			OneShotEffectList.Add(effect);			
		}

		// OneShot
		// ID   : 作成するエフェクトのID
		// Depth: エフェクトのレイヤー番号
		// エフェクトを指定した層に作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, int Depth){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}
			
			GameObject effect = Instantiate( OneShotEffectPrefabs[(int)ID] ) as GameObject;

			SettingCreatedEffect(effect, Parent, Depth);
			
			OneShotEffectList.Add(effect);
		}

		// OneShot
		// ID   : 作成するエフェクトのID
		// Depth: エフェクトのレイヤー番号
		// エフェクトを指定した層に作成
		// DelayTime: エフェクトの遅延再生
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, int Depth, float DelayTime){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}
			
			GameObject effect = Instantiate( OneShotEffectPrefabs[(int)ID] ) as GameObject;
			effect.particleSystem.startDelay = DelayTime;

			SettingCreatedEffect(effect, Parent, Depth);
			
			OneShotEffectList.Add(effect);
		}

		// OneShot
		// ID     : 作成するエフェクトのID
		// Depth  : エフェクトのレイヤー番号
		// Pos    : エフェクト再生位置
		// world  : true:ワールド座標, false:ローカル座標
		// 指定位置に表示するエフェクトを作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, int Depth, Vector3 AdjustPos, bool World){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}

			GameObject effect = Instantiate( OneShotEffectPrefabs[(int)ID] ) as GameObject;

			SettingCreatedEffect(effect, Parent, Depth);

			if(World){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}

			OneShotEffectList.Add(effect);
		}

		// OneShot
		// ID     : 作成するエフェクトのID
		// Depth  : エフェクトのレイヤー番号
		// Pos    : エフェクト再生位置
		// world  : true:ワールド座標, false:ローカル座標
		// DelayTime: エフェクトの遅延再生
		// 遅延再生が必要で指定位置に表示するエフェクトを作成
		public void CreateOneShotEffect(OneShotEffectID ID, GameObject Parent, int Depth, Vector3 AdjustPos, bool world, float DelayTime){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return;
			}
			
			GameObject effect = Instantiate( OneShotEffectPrefabs[(int)ID] ) as GameObject;
			effect.particleSystem.startDelay = DelayTime;

			SettingCreatedEffect(effect, Parent, Depth);

			// 親の位置からの調整
			effect.transform.localPosition = Vector3.zero;

			if(world){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}

			OneShotEffectList.Add(effect);
		}

		#endregion


		#region Create LoopEffect 

		// エフェクトの作成
		// ループするエフェクトの作成
		// ID: 作成するエフェクトのID
		// PlayOnAwake: エフェクトの再生スイッチ
		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, bool PlayOnAwake){
			
			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				// The looping creators return null when the switch is off, so callers must check
				// the result before using it.
				return null;
			}		
			
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;

			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				// Stopped right after Instantiate and before parenting; EffectStop acts only when
				// the system reports that it is playing.
				EffectStop(effect);
			}

			SettingCreatedEffect(effect, Parent);
			
			// Returned and tracked, but Update never removes it, so callers end it with
			// LoopEffectStopDestroy or EffectDestroy.
			LoopEffectList.Add(effect);

			return effect;
		}

		// エフェクトの作成
		// ID: 作成するエフェクトのID
		// Pos: エフェクト再生位置
		// world: true:ワールド座標, false:ローカル座標
		// PlayOnAwake: エフェクトの再生スイッチ
		// 指定位置に表示するエフェクトを作成
		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, Vector3 AdjustPos, bool world, bool PlayOnAwake){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return null;
			}
			
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;
			
			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				EffectStop(effect);
			}
			
			SettingCreatedEffect(effect, Parent);

			if(world){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}
			
			LoopEffectList.Add(effect);

			return effect;
		}

		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, WindowPositionID posID, bool PlayOnAwake){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return null;
			}
						
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;
			
			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				EffectStop(effect);
			}
			
			SettingCreatedEffect(effect, Parent);
			
			// Replaces the zeroed local position with an edge offset relative to the parent's
			// origin; for example, Top on a 1280x720 landscape screen gives (0, 410, 0).
			effect.transform.localPosition = GetWindowSidePosition(posID);
			
			LoopEffectList.Add(effect);
			
			return effect;
		}

		// エフェクトの作成
		// ID: 作成するエフェクトのID
		// Depth: エフェクトのレイヤー番号
		// 指定した層にエフェクトを作成
		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, int Depth, bool PlayOnAwake){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return null;
			}
			
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;
			
			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				EffectStop(effect);
			}

			SettingCreatedEffect(effect, Parent, Depth);
			
			LoopEffectList.Add(effect);

			return effect;
		}

		// エフェクトの作成
		// ID: 作成するエフェクトのID
		// Depth: エフェクトのレイヤー番号
		// Pos: エフェクト再生位置
		// world: true:ワールド座標, false:ローカル座標
		// 指定した層で、指定した位置にエフェクトを作成
		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, int Depth, Vector3 AdjustPos, bool world, bool PlayOnAwake){

			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return null;
			}
			
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;
			
			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				EffectStop(effect);
			}
			
			SettingCreatedEffect(effect, Parent, Depth);

			if(world){
				// 親から独立しての位置調整
				effect.transform.position = AdjustPos;
			}else{
				// 親の位置からの調整
				effect.transform.localPosition = AdjustPos;
			}
			
			LoopEffectList.Add(effect);
			
			return effect;
		}

		public GameObject CreateLoopEffect(LoopEffectID ID, GameObject Parent, int Depth, WindowPositionID posID, bool PlayOnAwake)
		{
			// エフェクト作成のスイッチ
			if(!EffectCreateSwicth){
				return null;
			}
						
			GameObject effect = Instantiate( LoopEffectPrefabs[(int)ID] ) as GameObject;
			
			// 自動再生をしない設定ならストップ
			if(!PlayOnAwake){
				EffectStop(effect);
			}
			
			SettingCreatedEffect(effect, Parent, Depth);
		
			// Same edge placement as the window overload without Depth, applied after the render
			// queue shift.
			effect.transform.localPosition = GetWindowSidePosition(posID);

			
			LoopEffectList.Add(effect);
			
			return effect;
		}


		#endregion

		#region EffectPlay

		/// <summary>
		/// Maps the list ID to one of the two tracked lists; any other value yields null.
		/// </summary>
		List<GameObject> CheckSetEffectList(EffectListID ID){

			if(ID == EffectListID.OneShotEffectList){
				return OneShotEffectList;
			}else if(ID == EffectListID.LoopEffectList){
				return LoopEffectList;
			}
			
			return null;
		}

		// エフェクトの再生
		// effect: 再生するエフェクト
		public void EffectPlay(GameObject effect){

			// A null reference is skipped, and in Unity's equality check this also covers a
			// destroyed object.
			if(CheckEmptyEffect(effect)){
				return;
			}

			// Play is called only when the effect is not already playing, so a running effect is
			// not restarted while a paused one resumes.
			if(!effect.particleSystem.isPlaying){
				effect.particleSystem.Play();
			}
			
		}

		// エフェクトの再生
		// effect: 再生するエフェクト
		// delayTime: 再生開始を待つ時間
		public void EffectDelayPlay(GameObject effect, float delayTime){
			
			if(CheckEmptyEffect(effect)){
				return;
			}

			if(!effect.particleSystem.isPlaying){
				// startDelay changes only when the effect is not playing; on a running effect the
				// call does nothing.
				effect.particleSystem.startDelay = delayTime;
				effect.particleSystem.Play();
			}
		}

		// エフェクトリストの再生
		public void EffectListPlay(EffectListID ID){

			List<GameObject> tmpEffectList = CheckSetEffectList(ID);
			
			for(int i = 0; i < tmpEffectList.Count; i++){
				EffectPlay(tmpEffectList[i]);
			}
			
		}
		
		// 全エフェクトリストの再生
		public void AllEffectListPlay(){
			// Visits both lists by casting 0 and 1 to EffectListID; the pause, stop and destroy
			// sweeps use the same pattern.
			for(int i = 0; i < 2; i++){
				EffectListPlay( (EffectListID)i );
			}
		}

		#endregion

		#region EffectPause
		// エフェクトの一時停止
		public void EffectPause(GameObject effect){
			
			if(CheckEmptyEffect(effect)){
				return;
			}

			// Only a playing system is paused; a later EffectPlay resumes it.
			if(effect.particleSystem.isPlaying){
				effect.particleSystem.Pause();
			}
			
		}

		// エフェクトリストの一時停止
		public void EffectListPause(EffectListID ID)
		{
			List<GameObject> tmpEffectList = CheckSetEffectList(ID);
			
			for(int i = 0; i < tmpEffectList.Count; i++){
				EffectPause(tmpEffectList[i]);
			}
		}

		// 全エフェクトリストの一時停止
		public void AllEffectListPause()
		{
			for(int i = 0; i < 2; i++){
				EffectListPause( (EffectListID)i );
			}
		}

		#endregion

		#region EffectStop
		// エフェクトの停止
		public void EffectStop(GameObject effect){
			
			if(CheckEmptyEffect(effect)){
				return;
			}

			if(effect.particleSystem.isPlaying){
				// Stop halts emission while already emitted particles live out their lifetime,
				// which is why LoopEffectStopDestroy waits before destroying.
				effect.particleSystem.Stop();
			}
			
		}

		// エフェクトリストの停止
		public void EffectListStop(EffectListID ID)
		{
			List<GameObject> tmpEffectList = CheckSetEffectList(ID);
			
			for(int i = 0; i < tmpEffectList.Count; i++){
				EffectStop(tmpEffectList[i]);
			}
		}

		// 全エフェクトリストの停止
		public void AllEffectListStop()
		{
			for(int i = 0; i < 2; i++){
				EffectListStop( (EffectListID)i );
			}
		}

		#endregion

		// ループするエフェクトの停止
		// 停止した後にエフェクト内のパーティクルがなくなったら削除
		public void LoopEffectStopDestroy(GameObject effect)
		{
			if(CheckEmptyEffect(effect)){
				return;
			}

			// Only a playing effect is stopped and scheduled for destruction; one that is already
			// stopped or paused is left alone and stays in LoopEffectList.
			if(effect.particleSystem.isPlaying){
				effect.particleSystem.Stop();
				StartCoroutine( NotAliveLoopEffectDestroy(effect) );
			}
		}

		// ループするエフェクトのライフが0になったら削除
		private IEnumerator NotAliveLoopEffectDestroy(GameObject effect)
		{
			GameObject destroyEffect = effect;

			// Polls once per frame until IsAlive reports no remaining particles, then removes the
			// effect from LoopEffectList and destroys it, so it fades out rather than vanishing.
			while(	effect.particleSystem.IsAlive() ){
				yield return 0;
			}

			LoopEffectList.Remove(effect);

			Destroy( destroyEffect );
		}



		// 次で消えるエフェクトか
		bool CheckNotAliveEffect(List<GameObject> list, int id){

			// Returns true only for a non-null, non-looping effect whose system is no longer
			// alive; null entries are kept, and looping ones are never reported.
			if(CheckEmptyEffect(list[id])){
				return false;
			}
			
			// ループするものは消えない
			if(list[id].particleSystem.loop){
				return false;
			}

			if(!list[id].particleSystem.IsAlive()){
				return true;
			}

			return false;

		}

		// エフェクトが空かどうか調べる
		bool CheckEmptyEffect( GameObject effect){
			if(effect == null){
				return true;
			}

			return false;
		}


		// エフェクトを削除
		// effect: 削除するエフェクト
		public void EffectDestroy(GameObject effect, EffectListID ID){

			if(CheckEmptyEffect(effect)){
				return;
			}

			List<GameObject> tmpEffectList = CheckSetEffectList(ID);
			GameObject deleteEffect = effect;

			// Removal happens only in the list chosen by ID; if the effect sits in the other list
			// it stays listed there, but the object is still destroyed.
			tmpEffectList.Remove(effect);
			Destroy(deleteEffect);
		}

		// エフェクトリストのエフェクトを削除
		public void EffectListDestroy(EffectListID ID){
			
			List<GameObject> tmpEffectList = CheckSetEffectList(ID);

			// Walks backwards because each EffectDestroy removes the entry and shifts later ones
			// down, so a forward walk would skip entries. EffectDestroy returns early on null
			// entries, and they remain in the list.
			for(int i = tmpEffectList.Count - 1; i >= 0; i--){
				EffectDestroy(tmpEffectList[i], ID);
			}
		}
		
		// 全エフェクトリストのエフェクトを削除
		public void AllEffectDestroy(){
			for(int i = 0; i < 2; i++){
				EffectListDestroy( (EffectListID)i );
			}
		}

		// エフェクトの初期化
		public override void OnInitialize(){
			// Orientation and the half screen size are read only here; for example, a 1280x720
			// screen stores 640 and 360.
			curScreenOrientation = ScreenManagerScript.instance.Orientation;

			HalfLandscapeScreenWidth = Screen.width / 2.0f;
			HalfLandscapeScreenHeight = Screen.height / 2.0f;

			// 全エフェクトの削除処理
			AllEffectDestroy();
		}

		public override void OnFinalize(){
		}

		// エフェクトの更新処理
		public void Update(){

			// エフェクトのパーティクルを数えて、上限を越えていたら消去する
			if(CurrentParticleNum() > MAX_ACTIVE_PARTICLE_NUM){
				// Going over the cap destroys everything in both lists at once, including loop
				// effects that callers may still hold; Unity then reports those references as
				// null.
				AllEffectDestroy();
			}

			// ワンショットエフェクト
			// パーティクル再生が終了したものから削除する処理

			if(OneShotEffectList.Count <= 0){
				return;
			}

			// The index advances only when nothing is removed, because EffectDestroy shrinks the
			// list and the next entry slides into the current slot. For example, [done, running,
			// done] first loses index 0, then keeps the running effect at index 0 and removes
			// index 1, leaving [running].
			int tmpIndex = 0;

			// 消した場合はインデックスを進めない
			while(tmpIndex < OneShotEffectList.Count){

				// 次のアップデートで消えるかチェック
				// 消えるなら削除

				// NotAlive かつ loopしてないなら消す
				if( CheckNotAliveEffect(OneShotEffectList, tmpIndex) ){
					EffectDestroy(OneShotEffectList[tmpIndex], EffectListID.OneShotEffectList );
				} else {
					// 何も削除しないならインデックスを進める
					tmpIndex++;
				}
			}
		}

		// 現在のエフェクトの個数
		private int CurrentParticleNum(){
			// Sums particleCount from the ParticleSystem on each tracked root object and skips
			// null entries.
			int tmpParticleCount = 0;

			// ループ
			for(int i = 0; i < LoopEffectList.Count; i++){
				if(CheckEmptyEffect(LoopEffectList[i])){
					continue;
				}
				tmpParticleCount += LoopEffectList[i].particleSystem.particleCount;
			}

			// OneShot
			for(int i = 0; i < OneShotEffectList.Count; i++){
				if(CheckEmptyEffect(OneShotEffectList[i])){
					continue;
				}
				tmpParticleCount += OneShotEffectList[i].particleSystem.particleCount;;
			}

			return tmpParticleCount;
		}

		// エフェクトの再生速度を変更
		public void SetEffectPlayBackSpeed(GameObject effect, float speed){
			
			if(CheckEmptyEffect(effect)){
				return;
			}

			// Sets only this object's speed; the shared PlayBackSpeed used for new effects is
			// unchanged.
			effect.particleSystem.playbackSpeed = speed;
		}
		
		
		// エフェクトリストの再生速度を変更
		public void SetAllEffectPlayBackSpeed(float speed){
			
			// Stored first so that effects created later also get this speed through
			// SettingCreatedEffect; then every tracked non-null effect is updated.
			PlayBackSpeed = speed;

			// ループ
			for(int i = 0; i < LoopEffectList.Count; i++){
				SetEffectPlayBackSpeed(LoopEffectList[i], PlayBackSpeed);
			}
			// ワンショット
			for(int i = 0; i < OneShotEffectList.Count; i++){
				SetEffectPlayBackSpeed(OneShotEffectList[i], PlayBackSpeed);
			}

		}


		// ウィンドウの上下左右中央の位置情報を返す
		public Vector3 GetWindowSidePosition(WindowPositionID ID)
		{
			Vector3 retVec = Vector3.zero;

			float HalfWidth = 0;
			float HalfHeight = 0;

			// Portrait swaps the cached halves along with their margins: with 640 and 360 cached,
			// landscape gives a half width of 740 and a half height of 410, while portrait gives
			// 410 and 740. Any other orientation leaves both at 0, so every position becomes the
			// origin.
			switch (curScreenOrientation){
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					HalfWidth = HalfLandscapeScreenWidth + ADJUST_LARGE_POS;
					HalfHeight = HalfLandscapeScreenHeight + ADJUST_SMALL_POS;
					break;
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					HalfWidth = HalfLandscapeScreenHeight + ADJUST_SMALL_POS;
					HalfHeight = HalfLandscapeScreenWidth + ADJUST_LARGE_POS;
					break;
			}

			// Center and any unlisted ID return the zero vector; with the landscape values above,
			// BottomLeft gives (-740, -410, 0).
			switch (ID){
				case WindowPositionID.Top:
					retVec = new Vector3( 0, HalfHeight, 0);
					break;
				case WindowPositionID.TopLeft:
					retVec = new Vector3(-HalfWidth, HalfHeight, 0);
					break;
				case WindowPositionID.TopRight:
					retVec = new Vector3( HalfWidth, HalfHeight, 0);
					break;
				case WindowPositionID.Center:
					retVec = new Vector3( 0, 0, 0);
					break;
				case WindowPositionID.CenterLeft:
					retVec = new Vector3(-HalfWidth, 0, 0);
					break;
				case WindowPositionID.CenterRight:
					retVec = new Vector3( HalfWidth, 0, 0);
					break;
				case WindowPositionID.Bottom:
					retVec = new Vector3( 0,-HalfHeight, 0);
					break;
				case WindowPositionID.BottomLeft:
					retVec = new Vector3(-HalfWidth,-HalfHeight, 0);
					break;
				case WindowPositionID.BottomRight:
					retVec = new Vector3( HalfWidth,-HalfHeight, 0);
					break;
			}

			return retVec;
		}

	}
}
