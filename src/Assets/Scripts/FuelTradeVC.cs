/*
 * Drives a fuel buy/sell panel: it sums airport fuel tanks into a storage figure, shows stock and
 * price, lets the player choose a quantity, and sends the trade to the server. Start caches tab
 * sizes, then InitView loads localized text and total_oil_storage, FuelInfoUpdate fills the stock
 * labels, and UpdateView redraws the active tab; DelayInit draws the price graph a moment later.
 * Both tabs share fuel_count, which the plus, minus and full handlers change and every tab switch
 * or completed trade resets, and UpdateView stores the matching fuel_price. OnTouchPurchase and
 * OnTouchSell record request_idx so ResponseFromServer can apply a confirmed trade to cash, stock
 * and average price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Etc.Classes.Lang;
using Vectrosity;

public class FuelTradeVC : NetworkObject 
{
	private GameObject	parent_vc		= null;

	private	Lang	lang_mgr	= null;

    public	RectTransform	frame				= null;
	public	Text			fuelTitle			= null;
	public	Text			fuelCurrentWholesalePrice	= null;
	public	Text			fuelOffPrice		= null;
	public	Text			fuelPurchase		= null;
	public	Text			fuelPurchaseMsg		= null;
	public	Text			fuelTotalExpense	= null;
	public	Text			fuelPurchaseBtn		= null;
	public	Text			fuelSell			= null;
	public	Text			fuelSellMsg			= null;
	public	Text			fuelTotalIncome		= null;
	public	Text			fuelSellBtn			= null;

	public	Image			graphPanel			= null;
	public	Text			totalFuel			= null;
	public	Text			holdingCapacity		= null;
	public	Text			fuelStorageCapacity	= null;
	public	Slider			fuelCapacity		= null;
	public	Text			fuelCapacityText	= null;
	public	Image			fuelCapacityFill	= null;
	
	public	Text			fuelAveragePrice	= null;
	public	Text			currentWholesalePrice	= null;
	//	Purchase & Sell Tab
	public	Button[]		tab					= null;
	public	Sprite[]		tabImage			= null;
	public	GameObject[]	panel				= null;
	
	public	Text			fuelPurchaseCount	= null;
	public	Button			fuelPurchaseMinus	= null;
	public	Button			fuelPurchasePlus	= null;
	public	Button			fuelPurchaseFull	= null;
	public	Text			fuelPurchasePrice	= null;
	public	Button			fuelPurchaseButton	= null;

	public	Text			fuelSellCount		= null;
	public	Button			fuelSellMinus		= null;
	public	Button			fuelSellPlus		= null;
	public	Button			fuelSellFull		= null;
	public	Text			fuelSellPrice		= null;
	public	Button			fuelSellButton		= null;
	
	private int				GraphDataNum		= 60;
	/// <summary>
	/// Sum of fuel_tank over all airport slots; storage capacity in Mℓ is 40 times this.
	/// </summary>
	private int				total_oil_storage	= 0;
	private string			text_month			= null;
	/// <summary>
	/// Factor applied to FuelPriceHistory[0] for both buying and selling; selling takes a further
	/// 0.98.
	/// </summary>
	private float			discountRate		= 0.75f;
	/// <summary>
	/// Quantity picked on the current tab, shared by purchase and sell.
	/// </summary>
	private long			fuel_count			= 0;
	/// <summary>
	/// Total from the last UpdateView; ResponseFromServer charges or credits exactly this amount.
	/// </summary>
	private long			fuel_price			= 0;
	private int				now_tab				= 0;
	private RectTransform	rt_tab_purchase		= null;
	private RectTransform	rt_tab_sell			= null;
	private Vector2			on_tab_size;
	private Vector2			off_tab_size;
	private enum REQUEST { BUY_FUEL, SELL_FUEL }
	/// <summary>
	/// Which trade the pending server reply belongs to.
	/// </summary>
	private REQUEST			request_idx			= REQUEST.BUY_FUEL;

	public void SetParentVC( GameObject parent_vc ) { this.parent_vc = parent_vc; }

	void Start()
	{
		now_tab = 0;
		// Sizes are read from the initial layout with tab 0 treated as selected; UpdateView swaps
		// them between the tabs.
		rt_tab_purchase = tab[0].GetComponent<RectTransform>();
		rt_tab_sell = tab[1].GetComponent<RectTransform>();
		on_tab_size = rt_tab_purchase.rect.size;
		off_tab_size = rt_tab_sell.rect.size;

		// InitView must run before FuelInfoUpdate, which reads lang_mgr and total_oil_storage.
		InitView();
		FuelInfoUpdate();
		UpdateView();

		StartCoroutine(DelayInit());
    }

    private IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.01f);
        frame.anchoredPosition = new Vector2(0, -26.0f);
        GraphUpdate();
    }

    public void InitView()
	{
		// Without gl nothing is loaded, lang_mgr stays null and total_oil_storage stays 0.
		if( gl == null )
		{
			return;
		}

		lang_mgr = new Lang("language", "fuel_trade_" + gl.Language.ToString());
		fuelTitle.text					= lang_mgr.getString("title");
		fuelCurrentWholesalePrice.text	= lang_mgr.getString("currentwholesaleprice") + " : ";
		fuelOffPrice.text				= lang_mgr.getString("offprice");
		fuelPurchase.text				= lang_mgr.getString("purchase");
		fuelPurchaseMsg.text			= lang_mgr.getString("purchasemsg");
		fuelTotalExpense.text			= lang_mgr.getString("totalexpense");
		fuelPurchaseBtn.text			= lang_mgr.getString("purchase");
		fuelSell.text					= lang_mgr.getString("sell");
		fuelSellMsg.text				= lang_mgr.getString("sellmsg");
		fuelTotalIncome.text			= lang_mgr.getString("totalincome");
		fuelSellBtn.text				= lang_mgr.getString("sell");

		total_oil_storage = 0;
		// Sums over a fixed 487 × 3 grid of airport slots.
		for (int i = 0; i < 487; i++)
			for (int j = 0; j < 3; j++)
				total_oil_storage += gl.UserAirport[i, j].fuel_tank;

	}

	public void GraphUpdate()
	{
		for (int i = 0; i < GraphDataNum; i++)
		{
			// Reversed so FuelPriceHistory[0] lands in the last slot of row 0.
			gl.GraphData[0, GraphDataNum-1 - i] = (long)gl.FuelPriceHistory[i];
		}

		// Counts the points left after the leading zeros of row 0; for example, 20 leading zeros
		// give 40.
		int GraphSetCount = GraphDataNum;
		for (int i = 0; i < GraphDataNum; i++)
		{
			if (gl.GraphData[0,i] == 0) GraphSetCount--;
			else break;
		}

		// Shifts rows 0–3 left so the nonzero points start at index 0, scaling each by 1000; with
		// 20 leading zeros, slot i takes slot i+20. Reading ahead of the write index keeps the
		// in-place copy correct.
		for (int i = 0; i < GraphSetCount; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				gl.GraphData[j, i] = gl.GraphData[j, i + GraphDataNum - GraphSetCount] * 1000;
			}
		}

		AddGraph(
			0, 1, gl.Yellow, 2f, new Color(1f, 1f, 1f, 1f), 1f,
			GraphSetCount, 6, string.Empty, string.Empty, 0
		);
	}

	public void FuelInfoUpdate() 
	{
		totalFuel.text = total_oil_storage.ToString();
		holdingCapacity.text = Currency.currency((int)gl.HoldingFuel) + " Mℓ";
		fuelStorageCapacity.text = Currency.currency(40*total_oil_storage) + " Mℓ";
		// Fill fraction of storage capacity: HoldingFuel over 40 × total_oil_storage.
		fuelCapacity.value = (float)gl.HoldingFuel / (40 * total_oil_storage);
		fuelAveragePrice.text = "( " + lang_mgr.getString("averagepurchaseprice") + " : $ " + Currency.currencyL(gl.AveFuelPrice) + "/Mℓ )";
		// For example, a current price of 200 shows 150 after the 0.75 discount.
		currentWholesalePrice.text = CustomCurrency("$ ", gl.FuelPriceHistory[0] * discountRate, "K/Mℓ");
		SelectTab(now_tab);
	}
	
	public void UpdateView()
	{
		if( gl == null )
		{
			return;
		}

		if( now_tab == 0 )
		{
			panel[0].SetActive(true);
			panel[1].SetActive(false);

			tab[0].image.sprite = tabImage[0];
			tab[1].image.sprite = tabImage[1];

			rt_tab_purchase.sizeDelta = on_tab_size;
			rt_tab_sell.sizeDelta = off_tab_size;

			tab[0].transition = Selectable.Transition.None;
			tab[1].transition = Selectable.Transition.ColorTint;

			tab[0].interactable = false;
			tab[1].interactable = true;

			if (fuel_count == 0)
				SetGui.SetButtonDisable(fuelPurchaseMinus);
			else
				SetGui.SetButtonEnable(fuelPurchaseMinus);

			// Plus and Full are disabled when one more unit costs more than CompanyCash or the
			// pending amount already fills capacity; with a unit cost of 150 and cash of 1000 this
			// stops at 6, since 7 × 150 = 1050.
			if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash)
			{
				SetGui.SetButtonDisable(fuelPurchasePlus);
				SetGui.SetButtonDisable(fuelPurchaseFull);
			}
			else if (gl.HoldingFuel + fuel_count >= total_oil_storage * 40)
			{
				SetGui.SetButtonDisable(fuelPurchasePlus);
				SetGui.SetButtonDisable(fuelPurchaseFull);
			}
			else
			{
				SetGui.SetButtonEnable(fuelPurchasePlus);
				SetGui.SetButtonEnable(fuelPurchaseFull);
			}

			fuelPurchaseCount.text = Currency.currency(fuel_count) + " Mℓ";
			// Rounded to the nearest whole dollar; 10 units at a price of 200 cost 10 × 150 =
			// 1500.
			fuel_price = (int)(fuel_count * (gl.FuelPriceHistory[0] * discountRate) + 0.5f);
			fuelPurchasePrice.text = "$ " + Currency.currencyL(fuel_price);

			if (fuel_count == 0)
				SetGui.SetButtonDisable(fuelPurchaseButton);
			else
				SetGui.SetButtonEnable(fuelPurchaseButton);
		}
		else
		{
			panel[0].SetActive(false);
			panel[1].SetActive(true);

			tab[0].image.sprite = tabImage[1];
			tab[1].image.sprite = tabImage[0];

			rt_tab_purchase.sizeDelta = off_tab_size;
			rt_tab_sell.sizeDelta = on_tab_size;

			tab[0].transition = Selectable.Transition.ColorTint;
			tab[1].transition = Selectable.Transition.None;

			tab[0].interactable = true;
			tab[1].interactable = false;

			if (fuel_count == 0)
				SetGui.SetButtonDisable(fuelSellMinus);
			else
				SetGui.SetButtonEnable(fuelSellMinus);

			// Selling cannot exceed the fuel held.
			if (fuel_count + 1 > gl.HoldingFuel)
			{
				SetGui.SetButtonDisable(fuelSellPlus);
				SetGui.SetButtonDisable(fuelSellFull);	
			}
			else
			{
				SetGui.SetButtonEnable(fuelSellPlus);
				SetGui.SetButtonEnable(fuelSellFull);
			}

			fuelSellCount.text = Currency.currency(fuel_count) + " Mℓ";
			// Sales add a 0.98 factor: 10 units at 200 give 10 × 200 × 0.75 × 0.98 = 1470.
			fuel_price = (int)(fuel_count * gl.FuelPriceHistory[0] * discountRate * 0.98f + 0.5f);
			fuelSellPrice.text = "$ " + Currency.currencyL(fuel_price);

			if (fuel_count == 0)
				SetGui.SetButtonDisable(fuelSellButton);
			else
				SetGui.SetButtonEnable(fuelSellButton);
		}
	}
	
	/// <summary>
	/// The quantity and limits come from fuel_count and now_tab, not from the tab argument.
	/// </summary>
	public void OnTouchMinus(int tab)
	{
		if (fuel_count <= 0) return;
		gl.PlaySound_PlusMinus();
		fuel_count -= 1;
		UpdateView();
	}
	
	public void OnTouchPlus(int tab)
	{
		// Repeats UpdateView's enable checks, because SendMessage calls from FuelTradeLongClick
		// reach here even when the buttons are disabled.
		if (now_tab == 0)
		{
			if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash) return;
			if (gl.HoldingFuel + fuel_count >= total_oil_storage * 40) return;
			gl.PlaySound_PlusMinus();
			fuel_count += 1;
		}
		else
		{
			if (fuel_count + 1 > gl.HoldingFuel) return;
			gl.PlaySound_PlusMinus();
			fuel_count += 1;
		}

		UpdateView();
	}
	
	public void OnTouchFull(int tab)
	{
		gl.PlaySound_ClickButton();
		// Recounts from zero, adding one unit at a time while the next unit is affordable; a unit
		// cost of 150 with cash of 1000 ends at 6, or earlier when storage is reached.
		fuel_count = 0;

		if (now_tab == 0)
		{
			for (int i = 0; (int)((i+1) * (gl.FuelPriceHistory[0] * discountRate)) <= gl.CompanyCash; i++)
			{
				if (gl.HoldingFuel + fuel_count >= total_oil_storage * 40){
					UpdateView();
					return;
				}
					
				fuel_count += 1;
			}
		}
		else
		{
			// Ends with fuel_count equal to the largest whole number not above HoldingFuel.
			for (int i = 0; i + 1 <= gl.HoldingFuel; i++)
			{
                Debug.Log(i + " + 1 = " + i + 1 + " is true! fuel is " + gl.HoldingFuel);
				fuel_count += 1;
			}
		}
        
		Debug.Log( "count is " + fuel_count );
		UpdateView();
	}

	void AddGraph
		(
			int start_array_idx, int lines,
			Color line_color, float line_width,  Color frame_color,
			float frame_width, int x_points, int x_grid_gap,
			string x_axis_label, string y_axis_label, long y_max_value
		)
	{
		GraphView graph = new GraphView();
		graph.start_array_idx	= start_array_idx;
		graph.lines				= lines;
		graph.line_color		= line_color;
		graph.line_width		= line_width;
		graph.frame_color		= frame_color;
		graph.frame_width		= frame_width;
		graph.x_points			= x_points;
		graph.x_grid_gap		= x_grid_gap;
		graph.x_axis_label		= x_axis_label;
		graph.y_axis_label		= y_axis_label;
		graph.y_max_value		= y_max_value;
		graph.drawGraph(gl, graphPanel.rectTransform);

		// Toggling the object off and on re-runs OnDisable and OnEnable on it and its children
		// after the graph is drawn.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	public void SelectTab(int index)
	{
		// Reselecting the open tab keeps the quantity and plays no sound.
		if( now_tab == index )
		{
			return;
		}
		gl.PlaySound_ClickButton();
		now_tab = index;
		// The tabs share fuel_count, so switching discards the quantity picked on the other tab.
		fuel_count = 0;
		UpdateView();
	}
	
	public void OnTouchPurchase()
	{
		gl.PlaySound_ClickButton();
		// Backtick-separated fields: quantity, 1 for buy (0 in OnTouchSell), gl.UserID and
		// gl.Passwd.
		string parameters = fuel_count.ToString() + "` 1` " + gl.UserID + "` " + gl.Passwd;
		// Set before the request so ResponseFromServer takes the buy branch.
		request_idx = REQUEST.BUY_FUEL;
		RequestToServer ("invest/trade_fuel.php", parameters);
	}

	public void OnTouchSell()
	{
		gl.PlaySound_ClickButton();
		string parameters = fuel_count.ToString() + "` 0` " + gl.UserID + "` " + gl.Passwd;
		request_idx = REQUEST.SELL_FUEL;
		RequestToServer ("invest/trade_fuel.php", parameters);
	}

	public void OnTouchClose()
	{
		if( parent_vc != null )
			parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
		Destroy (VectorLine.canvas.gameObject); // Destroy child canvas manually.
		gl.PlaySound_BackButton();
		Destroy(gameObject);
	}




	public void OnFuelValueChanged() 
	{
		if( gl == null )
		{
			return;
		}

		// The "#.0 %" format drops the leading zero below 1%: 0.005 gives ".5 %", so "0" is
		// prepended to give "0.5 %"; 0.42 gives "42.0 %".
		if (fuelCapacity.value < 0.01f)
		{
			fuelCapacityText.text = string.Format ("0{0:#.0 %}", fuelCapacity.value);
		}
		else
		{
			fuelCapacityText.text = string.Format ("{0:#.0 %}", fuelCapacity.value);
		}
	}
	
	protected override void ResponseFromServer (string content)
	{
		
		if( request_idx == REQUEST.BUY_FUEL )
		{
			if(content.Equals("trade_fuel_ok"))
			{
				// The weighted average is computed before HoldingFuel grows: 100 held at 140 plus
				// 100 bought at 150 gives (14000 + 15000 + 0.5) / 200, truncated to 145.
				gl.AveFuelPrice = (int)((gl.HoldingFuel * gl.AveFuelPrice + fuel_count * gl.FuelPriceHistory[0] * discountRate + 0.5f) / (gl.HoldingFuel + fuel_count));
				gl.HoldingFuel += fuel_count;
				// fuel_price was set by the last UpdateView for this fuel_count.
				gl.CompanyCash -= fuel_price;
				FuelInfoUpdate();
				// Cleared after FuelInfoUpdate; UpdateView then refreshes the panel for a zero
				// quantity.
				fuel_count = 0;
				UpdateView();
				UpdateMoneyView();
				showDelayMessageBox(1, 48);
            }
            else
            {
				// Any other reply is shown in brackets in a message box, and cash and stock stay
				// unchanged.
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);                
            }
		}
		else if( request_idx == REQUEST.SELL_FUEL )
		{
			if(content.Equals("trade_fuel_ok"))
			{
				// Selling leaves AveFuelPrice as it is.
				gl.HoldingFuel -= fuel_count;
				gl.CompanyCash += fuel_price;
				FuelInfoUpdate();
				fuel_count = 0;
				UpdateView();
				UpdateMoneyView();
				showDelayMessageBox(1, 48);
            }
            else
            {
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);                
            }
		}
	}

	private string CustomCurrency (string head, float value, string tail)
	{
		// 원하는 포맷으로 커스텀한 통화 형태 반환
		string result = string.Format("{0:" + head + ",#,0.0" + tail + "}", value);
		return result;
	}

	private string CustomCurrency (string head, long value, string tail)
	{
		// 원하는 포맷으로 커스텀한 통화 형태 반환
		string result = string.Format("{0:" + head + "#,0" + tail + "}", value);
		return result;
	}
	
	private string CustomCurrency (string head, int value, string tail)
	{
		// 원하는 포맷으로 커스텀한 통화 형태 반환
		string result = string.Format("{0:" + head + "#,0" + tail + "}", value);
		return result;
	}


	public void OnTouchDebug()
	{
		if( gl == null )
		{
			return;
		}

		Debug.Log("#\tD E B U G\t#");
		Debug.Log(string.Empty);
		Debug.Log(gl.CompanyCash);
		Debug.Log(string.Empty);
		Debug.Log("################");
	}
}
