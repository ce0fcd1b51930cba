/*
 * Filters the city list by the search field's text and hands the matches to a
 * CitySearchScrollView. Each finished input clears index_list and scans 487 entries of gl.City. In
 * name mode it collects city indices, and in airport code mode it collects packed city*10+slot
 * values. It then passes the count and the list to cssv.ResetScrollList. The search mode is kept
 * in cssv.SearchCategory, which the toggle flips and the scroll view reads back when it labels and
 * resolves rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CitySearch : BaseObject {
	public InputField input_search;

	public CitySearchScrollView cssv;
	List<int> index_list;

	public Image image_search_symbol;
	public Sprite[] sprite_search_symbol;

	// Use this for initialization
	void Start () {
		index_list = new List<int>();

		// Input stays in its inspector state while a tutorial runs; it is switched on when there
		// is no gl or the tutorial is off.
		if( gl == null) {
			input_search.enabled = true;
		}
		else if( gl != null && gl.TutorialOn == false) {
			input_search.enabled = true;
		}
	}

	public void OnChangeSearchCategory() {
		if( gl != null) {
			gl.PlaySound_NextButton();
		}

		// Flips between the two modes and hides the result list, because its rows were built for
		// the old mode.
		if( cssv.SearchCategory == 0) {
			cssv.SearchCategory = 1;
			image_search_symbol.sprite = sprite_search_symbol[0];
		}
		else {
			cssv.SearchCategory = 0;
			image_search_symbol.sprite = sprite_search_symbol[1];
		}

		cssv.gameObject.SetActive(false);
	}

	public void OnInputFinished() {
		if( gl == null || index_list == null) {
			Debug.LogError("글로벌 오브젝트를 찾을 수 없음");
			return;
		}

		// This return guarantees that search_text[0] below exists.
		if( input_search.text == string.Empty) {
			cssv.gameObject.SetActive( false);
			return;
		}

		int num = 0;
		string search_text= input_search.text;
		search_text = search_text.ToLower();

		index_list.Clear();

		for ( int i = 0; i < 487; ++i) {
			switch( cssv.SearchCategory) {
			case (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_NAME:
				{
					string city_name = gl.City[i].name.ToLower();
					// In Korean mode, a lone Hangul consonant typed first matches every city whose
					// name starts with a syllable of that consonant.
					if( gl.Language == 1 && search_text[0] >= 12593 && search_text[0] <= 12622) {
						if( IsContainHangeulPhoneme( search_text[0], city_name[0])) {
							index_list.Add( i);
							num++;
						}
					}
					else if( 
						city_name.Contains( search_text) &&
						city_name.StartsWith( search_text)
					) {
						index_list.Add( i);
						num++;
					}
				}
				break;

			case (int)CitySearchScrollView.SEARCH_CATEGORY.SEARCH_AIRPORT_CODE:
				{
					string airport_code = string.Empty;

					for ( int j = 0; j < 3; ++j) {
						if( gl.City[i].exist == 0) {
							break;
						}

						if( gl.AirportInfo[i, j].level < 0) {
							continue;
						}

						airport_code = gl.AirportInfo[i, j].code.ToLower();
						if( airport_code.StartsWith( search_text)) {
							// Packs city and slot into one int, e.g. city 42, slot 2 gives 422;
							// the scroll view splits it back with /10 and %10.
							index_list.Add( i * 10 + j);
							num++;
						}
					}
				}
				break;
			default:
				break;
			}
		}

		if( num == 0) {
			cssv.gameObject.SetActive( false);
		}
		else {
			cssv.gameObject.SetActive( true);
		}

		cssv.ResetScrollList( num, index_list);		
	}

	// 초성이 일치하는지 확인.
	bool IsContainHangeulPhoneme( char search, char city) {
		switch( search) {
		case 'ㄱ':
			search = '가';
			break;

		case 'ㄲ':
			search = '까';
			break;

		case 'ㄴ':
			search = '나';
			break;

		case 'ㄷ':
			search = '다';
			break;

		case 'ㄸ':
			search = '따';
			break;

		case 'ㄹ':
			search = '라';
			break;

		case 'ㅁ':
			search = '마';
			break;

		case 'ㅂ':
			search = '바';
			break;

		case 'ㅃ':
			search = '빠';
			break;

		case 'ㅅ':
			search = '사';
			break;

		case 'ㅆ':
			search = '싸';
			break;

		case 'ㅇ':
			search = '아';
			break;

		case 'ㅈ':
			search = '자';
			break;

		case 'ㅉ':
			search = '짜';
			break;

		case 'ㅊ':
			search = '차';
			break;

		case 'ㅋ':
			search = '카';
			break;

		case 'ㅌ':
			search = '타';
			break;

		case 'ㅍ':
			search = '파';
			break;

		// Any other character in the accepted range, including ㅎ, falls back to '하'.
		default:
			search = '하';
			break;
		}

		// '가' is 44032, and each leading consonant spans 588 consecutive syllables, so equal
		// quotients mean the same leading consonant, e.g. '나' (1176/588) and '노' (1400/588) both
		// give 2.
		if( ( search - 44032) / 588 == ( city - 44032) / 588) {
			return true;
		}

		return false;
	}
}
