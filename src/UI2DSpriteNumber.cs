/*
 * Draws a non-negative integer as a row of digit sprites built as child objects, with optional
 * commas every three digits and optional hiding of leading zeros. SetNumber clamps the value,
 * builds the children on first use, and afterwards only swaps sprites and sizes. Reset destroys
 * the children so the next SetNumber rebuilds them. Update applies alpha to one digit per frame in
 * turn.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UI2DSpriteNumber : MonoBehaviour {

	[SerializeField] string layerName = "UI";
	[SerializeField] Sprite[] numberSprites;
	[SerializeField] Sprite commaSprite;
	[SerializeField] int length;
	[SerializeField] int size;
	[SerializeField] int width;
	[SerializeField] int defaultValue;
	[SerializeField] UI2DSprite[] renderers;
	[SerializeField] List<GameObject> commas;
	[SerializeField] bool padding0 = false;
	[SerializeField] bool hideSprite = true;
	[SerializeField] bool centering = false;
	private float mGap = 0f;
	private int mValue;
	public float alpha = 1f;
	private int alphaSeq = 0;

	public int Value{
		get{
			return mValue;
		}
	}

	void Awake(){
		if(hideSprite){
			UI2DSprite renderer = GetComponent<UI2DSprite>();
			if(renderer != null){
				renderer.enabled = false;
			}
		}
		mValue = defaultValue;
	}
	
	/// <summary>
	/// Leaves renderers null, so the next SetNumber goes through CreateNumber again.
	/// </summary>
	void DestroyChild(){
		foreach(GameObject comma in commas){
			GameObject.DestroyImmediate(comma);
		}
		foreach(UI2DSprite renderer in renderers){
			GameObject.DestroyImmediate(renderer.gameObject);
		}
		renderers = null;
	}
	
	public void Reset(){
		mValue = defaultValue;
		DestroyChild();
		SetNumber(mValue);
	}

	public void SetNumber(int v){
		// Clamps to what length digits can show: length 3 allows 0 to 999, so 1234 shows as 999.
		mValue = Mathf.Clamp(v, 0, (int)System.Math.Pow(10d, length) - 1);
		if(renderers == null){
			CreateNumber ();
		}else{
			UpdateNumber();
		}
	}

	void CreateNumber(){
		string value_string = mValue.ToString().PadLeft(length, '0');
		UIWidget widget = GetComponent<UIWidget>();
		renderers = new UI2DSprite[length];
		commas = new List<GameObject>();
		int x = 0;
		for(int i = 0; i < length; i++){

			// Sizes are scaled by the height of digit sprite 0, so size is the pixel height of
			// that digit. For example, size 40 with a sprite 0.5 wide and 1.0 tall gives 20 by 40.
			float base_y = numberSprites[0].bounds.size.y;
			// A comma goes before a digit when the number of digits left from there is a multiple
			// of 3. With length 6, the one comma goes before index 3.
			if((length - i) % 3 == 0 && i > 0 && commaSprite != null){
				GameObject comma_obj = new GameObject();
				comma_obj.layer = LayerMask.NameToLayer(layerName);
				comma_obj.transform.parent = transform;
				UI2DSprite comma_renderer = comma_obj.AddComponent<UI2DSprite>();
				comma_renderer.sprite2D = commaSprite;
				comma_renderer.pivot = UIWidget.Pivot.Left;
				comma_renderer.SetDimensions((int)(size * comma_renderer.sprite2D.bounds.size.x / base_y), (int)(size * comma_renderer.sprite2D.bounds.size.y / base_y));
				// The comma's width is added to x before the comma is placed, so the following
				// digit also starts after that width.
				x += (int)(size * comma_renderer.sprite2D.bounds.size.x / base_y);
				comma_renderer.depth = widget.depth;
				comma_obj.transform.localPosition = new Vector3(x, 0, 0);
				comma_obj.transform.localScale = Vector3.one;
				commas.Add (comma_obj);
			}

			GameObject obj = new GameObject();
			obj.layer = LayerMask.NameToLayer(layerName);
			obj.transform.parent = transform;
			UI2DSprite renderer = obj.AddComponent<UI2DSprite>();
			renderer.sprite2D = numberSprites[int.Parse(value_string[i].ToString())];
			renderer.pivot = UIWidget.Pivot.Center;
			renderer.depth = widget.depth;
			if(size > 0){
				renderer.SetDimensions((int)(size * renderer.sprite2D.bounds.size.x / base_y), (int)(size * renderer.sprite2D.bounds.size.y / base_y));
			}else{
				renderer.MakePixelPerfect();
			}
			obj.transform.localPosition = new Vector3(x, 0, 0);
			obj.transform.localScale = Vector3.one;
			renderers[i] = renderer;
			
			// A positive width gives fixed spacing. Otherwise each digit advances by its own
			// rendered width.
			if(width > 0) {
				x += width;
			}else{
				x += renderer.width;
			}
		}

		if(!padding0){
			Unpad0 ();
		}
	}
	
	void UpdateNumber(){
		int tmp_value = mValue;
		for(int i = 0; i < renderers.Length; i++){
			float base_y = numberSprites[0].bounds.size.y;
			// Fills from the last renderer backward, one digit per step: 407 with 4 renderers
			// becomes 0, 4, 0, 7.
			UI2DSprite renderer = renderers[renderers.Length - i - 1];
			renderer.sprite2D = numberSprites[tmp_value % 10];
			if(size > 0){
				renderer.SetDimensions((int)(size * renderer.sprite2D.bounds.size.x / base_y), (int)(size * renderer.sprite2D.bounds.size.y / base_y));
			}else{
				renderer.MakePixelPerfect();
			}
			tmp_value /= 10;
		}
		if(!padding0){
			Unpad0 ();
		}
	}
	void Unpad0(){
		bool do_unpad0 = true;
		string value_string = mValue.ToString().PadLeft(length, '0');
		float margin = 0;
		// The last digit is never hidden, so 0 still shows a single "0". Each hidden leading zero
		// adds half its width to margin.
		for(int i = 0; i < renderers.Length - 1; i++){
			bool zeroFlag = (int.Parse(value_string[i].ToString()) == 0);
			if(!zeroFlag){
				do_unpad0 = false;
			}
			if(zeroFlag && do_unpad0 == true){
				renderers[i].enabled = false;
				margin += (renderers[i].localCorners[2].x - renderers[i].localCorners[1].x) / 2;
			}else{
				renderers[i].enabled = true;
			}
		}
		if(centering){
			// Moves by the change in margin since the last call, kept in mGap, so repeated calls
			// do not pile up offsets.
			transform.localPosition += Vector3.left * (margin - mGap);
			mGap = margin;
		}
	}

	void Update(){
		if(renderers != null && renderers.Length > 0) {
			renderers [alphaSeq].alpha = alpha;
			if (++alphaSeq >= renderers.Length) {
				alphaSeq = 0;
			}
		}
	}
}
