/*
 * Schedules Android local notifications for pending game events read from Global.
 * addLocalNotification checks each event's push flag and posts one notification per pending timer,
 * using the remaining seconds as the delay and a PushContent format string as the text. Start must
 * run first, because it sets the static gl that addLocalNotification reads.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	static Global gl = null;

	void Start()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		AndroidManager.curActivity.Call("javaCancelNotification");
	}

	public static void addLocalNotification()
	{
		// Checks four slot requests; each one with time left names its airport and city.
		if (gl.PushSlot == 1){ // 슬롯
			for (int swordid = 0; swordid < 4; ++swordid)
			{
				if (gl.RemainSlotRequestSecond[swordid] > 0)
				{
					createLocalNotification (gl.RemainSlotRequestSecond[swordid], 
					                         string.Format(gl.PushContent[0], gl.AirportInfo[gl.SlotRequestAirportIdx[swordid,0], gl.SlotRequestAirportIdx[swordid,1]].name, gl.City[gl.SlotRequestAirportIdx[swordid,0]].name));
				}
			}
		}
		// 2. 주문한 비행기가 배에서 격납고로 이동
		if (gl.PushPlane == 1) {
			for (int i = 0; i < gl.PlaneDeliverySecond.Count; ++i) {
				if (gl.PlaneDeliverySecond[i] > 0)
				{
					// Posts for the first ordered plane in fleet row 0 whose delivery time matches
					// this entry, so each entry gives at most one notice.
					for (int j = 0; j < gl.PlaneNum[0]; ++j) {
						if (gl.Plane[0,j].order_status == 1 && gl.PlaneDeliveryTime[i] == gl.Plane[0,j].delivery_time)
						{
							createLocalNotification(gl.PlaneDeliverySecond[i], 
       			                             string.Format(gl.PushContent[1],gl.PlaneInfo[gl.Plane[0,j].model].name));
							break;
						}
					}
				}
			}
		}
		// 3. 공항건설
		if (gl.PushAirport == 1) {
			if (gl.RemainAirportBuildSecond > 0) {
				createLocalNotification (gl.RemainAirportBuildSecond, 
				                         string.Format(gl.PushContent[2], gl.AirportInfo[gl.AirportBuildCityIdx, gl.AirportBuildAirportIdx].name, gl.City[gl.AirportBuildCityIdx].name));
			}
		}
		// 4. 게임 정산
		if (gl.PushTurnover == 1) {
			// Adds 59 seconds before truncating, so 120.4 seconds until turnover becomes 179.
			int interval = (int)(Etc.Classes.Date.DateFunc.getTimeInterval(gl.CurrentTime, gl.NextTurnOverTime)) + 59;
			if (interval > 0) {
				createLocalNotification (interval, gl.PushContent[3]);
			}
		}
	}

	public static void createLocalNotification(int interval, string message)
	{
		AndroidManager.curActivity.Call("javaPostNotification", message, interval);
		AndroidManager.curActivity.Call("setLog", "Create Noti. msg = " + message + ", interval = " + interval);
	}

	public static void cancelLocalNotification()
	{
		AndroidManager.curActivity.Call("javaCancelNotification");
	}

	public static void isEnabledLocalNotification()
	{
	}

	public static void goToSettingActivity()
	{
	}
}
