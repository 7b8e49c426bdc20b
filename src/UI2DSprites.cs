/*
 * Sets indexed sprites on a UI2DSprite. It uses a per-language list when any language list is
 * configured, and falls back to the plain list otherwise. The language key is "Chinese" or
 * "Taiwan" for Chinese, depending on Lang.IsSimplifiedChinese, "English" for English, and
 * "Japanese" for anything else.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI2DSprites : MonoBehaviour {

	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] List<LanguageSprites> langSprites = new List<LanguageSprites>();
	private UI2DSprite mSprite;
	public UI2DSprite Sprite{
		get{
			if(mSprite == null){
				mSprite = GetComponent<UI2DSprite>();
			}
			return mSprite;
		}
	}
	private Dictionary<string, List<Sprite>> mLangSpritesHash;
	public Dictionary<string, List<Sprite>> LangSpritesHash{
		get{
			// Built once on first access, so changes to langSprites after that are not picked up.
			if(mLangSpritesHash == null){
				mLangSpritesHash = new Dictionary<string, List<Sprite>>();
				if(IsUsingLanguageSprites()){
					foreach(var lang in langSprites){
						// If a language appears twice, the later entry wins.
						mLangSpritesHash[lang.language] = lang.sprites;
					}
				}
			}
			return mLangSpritesHash;
		}
	}
	
	void OnEnable () {
		// Shows index 0 automatically when the current language's list has exactly one sprite. The
		// indexer requires an entry for that language whenever language lists exist.
		if(IsUsingLanguageSprites() && LangSpritesHash[GetLanguage()].Count == 1){
			Show(0);
		}
	}

	string GetLanguage() {
		string lang = string.Empty;
		switch (Application.systemLanguage) {
		case SystemLanguage.Chinese :
			if (Lang.IsSimplifiedChinese()) {
				lang = SystemLanguage.Chinese.ToString();
			} else {
				lang = "Taiwan";
			}
			break;
		case SystemLanguage.English :
			lang = Application.systemLanguage.ToString();
			break;
		default :
			lang = SystemLanguage.Japanese.ToString();
			break;
		}
		return lang;
	}

	/// <summary>
	/// Falls back to the plain list when the current language has no entry. Returns whether a
	/// sprite was set, and resizes to pixel-perfect only in that case.
	/// </summary>
	public bool Show(int idx){
		string lang = GetLanguage();
		if(IsUsingLanguageSprites() && LangSpritesHash.ContainsKey(lang)){
			Sprite.sprite2D = LangSpritesHash[lang][idx];
		}else{
			Sprite.sprite2D = sprites[idx];
		}
		if(Sprite.sprite2D != null) {
			Sprite.MakePixelPerfect();
		}
		return Sprite.sprite2D != null;
	}

	private bool IsUsingLanguageSprites(){
		return langSprites.Count > 0;
	}

	[Serializable]
	public class LanguageSprites{
		public string language;
		public List<Sprite> sprites = new List<Sprite>();
	}
}
