/*
 * Logo picker laid out as a grid of 8 columns, made from a pool of 32 buttons created once. Logos
 * already used by cached alliances are disabled. Each button's name holds its logo number plus 1,
 * which OnSelectLogo parses and passes, 0-based, to AllianceStart.ChangeLogo before closing. In
 * Start, names are set before positions because drawScrollList reads them; scrollViewDidScroll
 * refills pool rows as start_main_idx moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AllianceLogoSelect : BaseObject {
	/// <summary>
	/// Rows in the pool; each buffer holds unit_num * 8 = 32 cells.
	/// </summary>
	private const int unit_num = 4;
	private AllianceStart alliance_start_vc;
	
	public Text textTitle;
	public RectTransform rectTrScrollLayer;
	public GameObject prefabScrollUnit;

	private Button[] buttonLogo;
	private Image[] imageLogo;
	private RectTransform[] rectTrLogo;
	
	/// <summary>
	/// Logo indices already taken by the alliances in gl.Alliance.
	/// </summary>
	private HashSet<int> used_alliance_logo;

	private int total_item_num;
	private int unit_height;
	
	private int start_main_idx;
	private float scroll_view_height;
	
	public AllianceStart allianceStartVC {
		get {
			return this.alliance_start_vc;
		}
		set {
			this.alliance_start_vc = value;
		}
	}
	
	// Use this for initialization
	private void Start () {
		
		this.buttonLogo = new Button[AllianceLogoSelect.unit_num * 8];
		this.imageLogo = new Image[AllianceLogoSelect.unit_num * 8];
		this.rectTrLogo = new RectTransform[AllianceLogoSelect.unit_num * 8];
		
		this.used_alliance_logo = new HashSet<int>();
		
		this.total_item_num = AllianceLogoSelect.unit_num;
		// Captured before updateScrollList resizes the layer.
		this.scroll_view_height = this.rectTrScrollLayer.sizeDelta.y;
		
		if(this.gl != null) {
			// Language indices 0 to 6 each have a title; any other index falls through to the last
			// string.
			switch(this.gl.Language) {
				case 0: this.textTitle.text = "Alliance Logo"; break;
				case 1: this.textTitle.text = "얼라이언스 로고"; break;
				case 2: this.textTitle.text = "Alianza Logo"; break;
				case 3: this.textTitle.text = "Allianz Logo"; break;
				case 4: this.textTitle.text = "联盟圖徽"; break;
				case 5: this.textTitle.text = "同盟ロゴ"; break;
				case 6: this.textTitle.text = "联盟图徽"; break;
				default: this.textTitle.text = "Альянс логотип"; break;
			}
			
			for(int i = 0; i<this.gl.AllianceNum; i++) {
				this.used_alliance_logo.Add(this.gl.Alliance[i].logo_idx);
			}
		}
		
		// Order matters: create the cells, then name and fill them, then position them from their
		// names.
		this.initScrollList();
		this.updateScrollList();
		this.drawScrollList();
	}
	
	public void OnSelectLogo() {
		
		if(this.alliance_start_vc == null) {
			return;
		}
		
		if(this.gl != null) {
			this.gl.PlaySound_ClickButton();
		}
		
		GameObject clicked = EventSystem.current.currentSelectedGameObject;
		// A button named "1" selects logo 0.
		this.alliance_start_vc.ChangeLogo(int.Parse(clicked.name) - 1);
		this.OnTouchBack();
	}
	
	private void initScrollList() {
		
		this.start_main_idx = 0;
		// Cell pitch is the prefab height plus 8 (100 gives 108), and each cell is sized 1.08
		// times that pitch.
		this.unit_height = (int)(this.prefabScrollUnit.GetComponent<RectTransform>().rect.height + 8);
		
		for(int i = 0; i < 4; i++) {
			for(int j = 0; j < 8; j++) {
				GameObject scrollUnit = Instantiate(this.prefabScrollUnit) as GameObject;
				this.buttonLogo[i * 8 + j] = scrollUnit.GetComponent<Button>();
				this.buttonLogo[i * 8 + j].onClick.AddListener(this.OnSelectLogo);
				// Each cell needs a child named "Logo" that carries the Image.
				this.imageLogo[i * 8 + j] = this.buttonLogo[i * 8 + j].transform.FindChild("Logo").GetComponent<Image>();
				this.rectTrLogo[i * 8 + j] = scrollUnit.GetComponent<RectTransform>();
				
				scrollUnit.transform.SetParent(this.rectTrScrollLayer.transform);
				this.rectTrLogo[i * 8 + j].sizeDelta = new Vector2(this.unit_height * 1.08f, this.unit_height * 1.08f);
				this.rectTrLogo[i * 8 + j].localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Fills pool row idx with logos main_idx*8 through main_idx*8+7. For example, main_idx 2 loads
	/// logos 16 to 23 and names the buttons "17" to "24". Rows at or beyond total_item_num are
	/// hidden.
	/// </summary>
	private void updateScrollListUnit(int idx, int main_idx) {
		// 전체 항목보다 main_idx(start_main_idx + 스크롤 레이어의 번호=[0~4])가 작을때
		if(main_idx < this.total_item_num) {
			for(int i = 0; i < 8; i++) {
				this.buttonLogo[idx * 8 + i].gameObject.SetActive(true);
				this.imageLogo[idx * 8 + i].sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", main_idx * 8 + i));
				this.buttonLogo[idx * 8 + i].gameObject.name = (main_idx * 8 + i + 1).ToString();
				if(this.used_alliance_logo.Contains(main_idx * 8 + i)) {
					SetGui.SetButtonDisable(this.buttonLogo[idx * 8 + i]);
				}else {
					SetGui.SetButtonEnable(this.buttonLogo[idx * 8 + i]);
				}
				// Copies whatever color the button image now has onto the logo image, so the logo
				// matches the button's state.
				this.imageLogo[idx * 8 + i].color = this.buttonLogo[idx * 8 + i].image.color;
			}
		}
		else {
			for(int i = 0; i < 8; i++) {
				buttonLogo[idx * 8 + i].gameObject.SetActive(false);
			}
		}
	}
	
	private void updateScrollList() {
		
		// Logical row main_idx always uses pool row main_idx % 4, so each logical row keeps a
		// fixed slot.
		for(int i = 0; i < 4; i++) {
			
			// start_main_idx 로 부터 4개
			int main_idx = i + this.start_main_idx;
			
			// 값 (0 ~ 3)
			int subView_idx = main_idx % 4;
			
			// 나타난 main_idx에 맞추어 subView_idx를 업데이트 한다.
			this.updateScrollListUnit (subView_idx, main_idx);
		}
		
		// The layer height is one row more than the content; 4 rows at 108 give 540.
		this.rectTrScrollLayer.sizeDelta = new Vector2(this.rectTrScrollLayer.sizeDelta.x, (this.total_item_num + 1) * this.unit_height);		
		
	}
	
	private void drawScrollList() {
		
		int indexNum;
		foreach (RectTransform r in this.rectTrLogo) {
			indexNum = int.Parse(r.gameObject.name);
			// Logo number n goes to column (n-1)%8 and row (n-1)/8. With a pitch of 108, "10" is
			// placed at (158, -140).
			r.localPosition = new Vector3(((indexNum - 1) % 8) * this.unit_height + 50, -(((indexNum - 1) / 8) * this.unit_height + 32), 0);
		}
	}
	
	public void scrollViewDidScroll() {
		
		// 현재 스크롤 레이어의 y 좌표값에서 height의 절반을 뺀 만큼을 처리함
		float position = this.rectTrScrollLayer.localPosition.y - (this.scroll_view_height / 2);
		
		// When the view's bottom passes half a row beyond the last filled row and more rows exist,
		// the oldest slot is refilled with the next row.
		if(this.start_main_idx + 4 < this.total_item_num && (position + this.scroll_view_height) / this.unit_height > this.start_main_idx + 4 - 0.5f) {
			for(int i = 0, n = (int)((position + this.scroll_view_height) / this.unit_height - (this.start_main_idx + 4 - 0.5f)) + 1; i < n ; i++) {
				this.updateScrollListUnit(this.start_main_idx % 4, this.start_main_idx + 4);
				this.start_main_idx++;
				if(this.start_main_idx == this.total_item_num - 1) {
					break;
				}
			}
			this.drawScrollList ();
		}
		else if(this.start_main_idx > 0 && position / this.unit_height < this.start_main_idx + 0.5f)
		{
			// When the top comes within half a row of start_main_idx, slots are refilled with
			// earlier rows down to row 0.
			for(int i = 0, n = (int)(this.start_main_idx + 0.5f - position / this.unit_height) + 1; i < n; i ++)
			{
				this.start_main_idx--;
				this.updateScrollListUnit (this.start_main_idx % 4, this.start_main_idx);
				if(this.start_main_idx == 0) {
					break;
				}
			}
			this.drawScrollList ();
		}
	}

	public void OnTouchBack() {
		
		if(this.gl != null) {
			this.gl.PlaySound_ClosingPage();
		}
		
		Destroy(this.gameObject);
	}
}
