/*
 * Turns press-and-hold on the listed buttons into repeated plus/minus calls on the FuelTradeVC on
 * the same GameObject. Each frame LongClickChecker clears all state and stops both coroutines on
 * release; while a listed button stays selected and held, it starts a 0.3 s LongClickDelay. Once
 * that delay sets first_delay, the checker raises long_click and LateUpdate starts LongClick,
 * which keeps sending messages at a shrinking interval until long_click drops. A button repeats
 * only while its entered flag, toggled by btnEntered, is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FuelTradeLongClick : MonoBehaviour
{
	private FuelTradeVC tradefuel_vc;

	/// <summary>
	/// Order matters: even indices send OnTouchMinus, odd ones OnTouchPlus, and index/2 (0 for 0–1,
	/// 1 for 2–3) is passed as the argument.
	/// </summary>
	public Button[] longClickButton;
    private bool[] entered;

	private bool long_click = false;
	/// <summary>
	/// Lets LateUpdate start only one LongClick at a time; cleared when LongClick ends or on
	/// release.
	/// </summary>
	private bool isRoutine = false;

	public bool first_delay = false;
	private bool delaying = false;

    private int btn_index = -1;

	private float delay_time = 0.3f;
	private float init_speed = 0.15f;
    /// <summary>
    /// Each repeat shortens the wait by 0.01 s, giving 0.14, 0.13 and so on, until it is clamped at
    /// 0 after 15 repeats.
    /// </summary>
    private float speed_change = -1.0f / 100.0f;
	private float now_speed;

	private Coroutine delay_routine;
	private Coroutine longclick_routine;

	private GameObject first_obj;

	// Use this for initialization
	void Start () 
	{
        entered = new bool[longClickButton.Length];
        tradefuel_vc = this.gameObject.GetComponent<FuelTradeVC> ();
    }
	
	// Update is called once per frame
	void Update () 
	{
		LongClickChecker ();
	}

	void LateUpdate()
	{		
		if( long_click && isRoutine == false )
		{
			// Started by name so the string StopCoroutine call in LongClickChecker can stop it.
			longclick_routine = StartCoroutine( "LongClick", btn_index );
		}
	}

	public void btnEntered( int i )
	{
		// Each call flips the flag, so two calls return it to its previous state.
		if( entered[i] == false )
		{
			entered[i] = true;
        }
		else
		{
			entered[i] = false;
        }
	}

	public void LongClickChecker()
	{
        // With a second finger down, selection is forced back to the last held button and no state
        // changes this frame.
        if (Input.touchCount > 1)
        {
            EventSystem.current.SetSelectedGameObject(first_obj);
            return;
        }

		if( (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0) )
		{
			EventSystem.current.SetSelectedGameObject (null);

			first_delay = false;
			delaying = false;

			isRoutine = false;

            btn_index = -1;

            if ( delay_routine != null )
            {
                StopCoroutine("LongClickDelay");                
                delay_routine = null;                
            }

			if ( longclick_routine != null )
			{
				StopCoroutine( "LongClick" );
				longclick_routine = null;
			}
		}

		// Only a Stationary first touch counts as holding; a Moved touch falls to the else branch
		// and stops repeating.
		if( (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Stationary) || Input.GetMouseButton(0) )
		{
			for( int i = 0; i < longClickButton.Length; i++ )
			{
				if( longClickButton[i].gameObject == EventSystem.current.currentSelectedGameObject )
				{
                    first_obj = longClickButton[i].gameObject;
					if( entered[i] )
					{
						// While the delay is still running neither branch applies, so the loop
						// goes on and later buttons clear long_click.
						if( first_delay == false && delaying == false )
						{
							btn_index = i;

                            delay_routine = StartCoroutine("LongClickDelay");

                            return;
						}
						else if( first_delay )
						{
							long_click = true;
							return;
						}
					}
					else 
					{
                        long_click = false;
                    }

				}
                else
                {
                    long_click = false;
                }
			}
		}
		else 
		{
            long_click = false;
        }		
	}

    IEnumerator LongClickDelay()
    {
        delaying = true;

		yield return new WaitForSeconds( delay_time );

        first_delay = true;
        delaying = false;

        // Reset here so each hold restarts from the slow initial rate.
        now_speed = init_speed;
    }

    IEnumerator LongClick( int index )
    {
        isRoutine = true;

        while( long_click )
        {
			now_speed += speed_change;
			if( now_speed <= 0 )
				now_speed = 0;

            yield return new WaitForSeconds( now_speed );

			int refeat_cnt = 0;

			refeat_cnt = 1;

            for( int i = 0; i < refeat_cnt; i++ )
            {
				switch (index)
                {
                    case 0: tradefuel_vc.SendMessage("OnTouchMinus", (index/2)); break;
                    case 1: tradefuel_vc.SendMessage("OnTouchPlus", (index / 2)); break;
                    case 2: tradefuel_vc.SendMessage("OnTouchMinus", (index / 2)); break;
                    case 3: tradefuel_vc.SendMessage("OnTouchPlus", (index / 2)); break;
                }
            }
        }

        isRoutine = false;
    }

	public void OnTouchDebug()
	{
		Debug.Log( "#################" );
		Debug.Log( " " );

		string str = string.Empty;
		for( int i = 0; i < entered.Length; i++ )
		{
			if( entered[i] )
				str += "1 ";
			else
				str += "0 ";
		}
			
		Debug.Log( "entered = " + str );
		Debug.Log( "first_deley = " + first_delay );
		Debug.Log( "delaying = " + delaying );

		Debug.Log( " " );
		Debug.Log( "#################" );	
	}
}
