/*
 * Flashes a character by copying a TweenColor's current value into every material of its mesh
 * while the tween is enabled. PlayDanger and Stop both reset the materials to white before
 * switching the tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCharacterDanger : MonoBehaviour {
	
	public SkinnedMeshRenderer 	skinnedMeshRenderer;
	public TweenColor			tweenColor;
	
	private List<Material> materials;
	
	void Awake()
	{
		materials = new List<Material>();
		
		// Reading materials gives this renderer its own material instances, so recolouring them
		// leaves other objects that share the originals unchanged.
		for (int i=0; i<skinnedMeshRenderer.materials.Length; i++) {
			materials.Add(skinnedMeshRenderer.materials[i]);
		}
	}
	
	private void Init()
	{
		for (int i=0; i<materials.Count; i++) {
			materials[i].color = Color.white;
		}
	}
	
	void Update()
	{
		if (tweenColor.enabled) 
		{
			for (int i=0; i<materials.Count; i++) {
				materials[i].color = tweenColor.value;
			}
		}
	}
	
	public void PlayDanger()
	{
		Init();
		tweenColor.enabled = true;
	}
	
	public void Stop()
	{
		Init();
		tweenColor.enabled = false;
	}
}
