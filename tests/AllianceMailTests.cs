/*
 * Runs alliances, the mailbox and the alarms through the client's screens, while the other players
 * act through As, which calls the server's Handle directly with their login, so both sides can be
 * checked after each step. Found and Applicant build the usual starting state: Ann's own alliance,
 * and a newly registered player whose application to it is waiting. As the asserts show, an
 * alliance id reads -1 once an application is sent, and 0 after leaving, a ban or a rejection.
 * Server parameters are fields joined by a backtick and a space.
 */
using Xunit;

// Alliances (list, join, found, members, manage), the mailbox and the alarms, through the screens and the server stand-in.
public class AllianceMailTests
{
	const string List = "AllianceListVC(Clone)/scroll_view/scrolling_layer/";
	const string Manage = "AllianceManageVC(Clone)/scroll_view/scrolling_layer/";
	/// <summary>
	/// Ok confirms a box; Close taps the box's message button, which the tests use to dismiss
	/// result boxes before the next step.
	/// </summary>
	const string Ok = "tap MessageBoxVC(Clone)/Box/buttonOk", Close = "tap MessageBoxVC(Clone)/Box/buttonMessage";
	const string Mail = "GameMain/MessageVC(Clone)/rcv_message_view/rcv_message_scrollLayer/rcv_message_";
	const string AllianceMail = "GameMain/MessageVC(Clone)/rcv_alliance_view/rcv_alliance_scrollLayer/rcv_alliance_";

	// The player founds an alliance from the alliance list: name, logo (the 4th), start, yes.
	static void Found(Game game, string name)
	{
		// Tapping logo child 4 stores logo_idx 3, and founding costs 40 credits, 100 to 60. The
		// caller closes the result box, message 126, and is left on the alliance list.
		game.Run("tap GameMain/GameMainCanvas OnTouchButton 6", "wait 1", "tap AllianceListVC(Clone) OnTouchNewAlliance",
			"type AllianceStartVC(Clone)/alliance_name " + name, "tap AllianceStartVC(Clone) OnTouchLogo", "tap AllianceLogoSelectVC(Clone)/rectTrScrollLayer/4",
			"tap AllianceStartVC(Clone) OnTouchStart", "wait 1", Ok, "wait 1");
	}

	// A call of another player to the server, with that player's login.
	static string As(Game game, AtoServer.User u, string path, string param)
	{
		// The other player's UserId and Passwd are appended as two more fields; the server's raw
		// answer string comes back to the caller.
		return game.Server.Handle(path, param + "` " + u.UserId + "` " + u.Passwd);
	}

	// Another player who applies to the alliance through the server.
	static AtoServer.User Applicant(Game game, string nickname, int alliance)
	{
		// The password is "pw" followed by the nickname.
		AtoServer.User u = game.Server.Game.Register("pw" + nickname, nickname);
		// The trailing 1 applies to join, while 0 leaves the alliance; the assert makes sure the
		// application is waiting before the test goes on.
		Assert.Equal("join_alliance_ok", As(game, u, "alliance/join_alliance", alliance + "` 1"));
		return u;
	}

	[Fact]
	public void TheAllianceListShowsBobsAllianceItsMembersAndTakesTheApplication()
	{
		using (Game game = new Game()) {
			// a channel started at turn 120 (the server's --start-turn 120): the alliance menu opens, its first button shows the list
			game.Server.Game.SetTurns("--start-turn", "120");
			game.Play("Ann");
			// Opening the alliance group raises no message box at turn 120 and sets
			// main_group_show[2].
			game.Run("tap GameMain/GameMainCanvas OnTouchGroup 2");
			Assert.Null(game.Active("MessageBoxVC(Clone)"));
			Assert.True(SceneLoader.MainButtonMgr.main_group_show[2]);
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 6", "wait 1");
			Assert.Equal("Caribbean Star", game.Text(List + "scroll_content_0/alliance_name"));
			// Bob's alliance lists 2 companies, which its member view shows as Bob Air and Cid
			// Air.
			Assert.Equal("2", game.Text(List + "scroll_content_0/alliance_company_num"));

			game.Run("tap " + List + "scroll_content_0 OnTouchButton", "wait 1");
			Assert.Equal("Bob Air", game.Text("AllianceMemberVC(Clone)/scroll_view/scrolling_layer/0/company_name"));
			Assert.Equal("Cid Air", game.Text("AllianceMemberVC(Clone)/scroll_view/scrolling_layer/1/company_name"));

			// The join is confirmed in box 133, and the OK sends it, which is answered with 134.
			game.Run("tap AllianceMemberVC(Clone) OnTouchJoin", "tap AllianceJoinVC(Clone) OnTouchJoin", "wait 1");
			game.AssertMessage(133);
			game.Run(Ok, "wait 1");
			game.AssertMessage(134);
			// Ann appears as the third member row, yet her alliance_id is still -1 on the client
			// and the server until the master decides.
			Assert.Equal("Ann", game.Text("AllianceMemberVC(Clone)/scroll_view/scrolling_layer/2/nick_name"));
			game.Run(Close);
			Assert.Null(game.Active("AllianceJoinVC(Clone)"));
			Assert.Equal(-1, game.gl.User.alliance_id);
			// Applying holds 20 credits, 100 to 80, and Bob gets an alliance mail from Ann with
			// codeshare 5.
			Assert.Equal(80, game.gl.Credit);
			AtoServer.Game s = game.Server.Game;
			Assert.Equal(-1, s.ByNickname("Ann").AllianceId);
			Assert.Contains(s.Bob.Mail, m => m.alliance && m.codeshare == 5 && m.sender.Nickname == "Ann");
		}
	}

	[Fact]
	public void FoundingAnAllianceWithALogoPutsItOnTheList()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			game.AssertMessage(126);
			game.Run(Close, "wait 1");
			Assert.Null(game.Active("AllianceStartVC(Clone)"));
			// The new alliance is row 1, below Bob's Caribbean Star, and the server stores its
			// name, logo and Ann as master.
			Assert.Equal("Sun Wings", game.Text(List + "scroll_content_1/alliance_name"));
			Assert.Equal(60, game.gl.Credit);
			AtoServer.Alliance a = game.Server.Game.Alliance(game.gl.User.alliance_id);
			Assert.Equal("Sun Wings", a.name);
			Assert.Equal(3, a.logo_idx);
			Assert.Equal("Ann", a.master.Nickname);
		}
	}

	[Fact]
	public void FoundingRefusesAShortNameATakenNameAndTooFewCredits()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 6", "wait 1", "tap AllianceListVC(Clone) OnTouchNewAlliance",
				"type AllianceStartVC(Clone)/alliance_name S", "tap AllianceStartVC(Clone) OnTouchStart");
			game.AssertMessage(142);
			game.Run(Close, "tap AllianceStartVC(Clone) OnTouchLogo", "tap AllianceLogoSelectVC(Clone)/rectTrScrollLayer/4",
				"type AllianceStartVC(Clone)/alliance_name Caribbean Star", "tap AllianceStartVC(Clone) OnTouchStart", "wait 1", Ok, "wait 1");
			game.AssertMessage(173);
			game.Run(Close);
			// At 30 credits, below the 40 a founding costs, the start is refused with 58.
			game.gl.Credit = 30;
			game.Run("type AllianceStartVC(Clone)/alliance_name Sun Wings", "tap AllianceStartVC(Clone) OnTouchStart", "wait 1");
			game.AssertMessage(58);
			Assert.Equal(0, game.gl.User.alliance_id);
			// Ann still has no alliance, and the server still holds only Bob's.
			Assert.Single(game.Server.Game.Alliances);
		}
	}

	[Fact]
	public void TheMasterApprovesBansTogglesTheOptionAndClosesTheAlliance()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			// Backing out of the alliance list leaves the main canvas free for the manage button.
			game.Run(Close, "wait 1", "tap AllianceListVC(Clone) OnTouchBack");
			AtoServer.User dan = Applicant(game, "Dan", game.gl.User.alliance_id);

			game.Run("tap GameMain/GameMainCanvas OnTouchButton 7", "wait 1");
			// Row 0 of the manage view is the master, so Dan's application is row 1.
			Assert.Equal("Dan Air", game.Text(Manage + "1/company_name"));
			game.Run("tap " + Manage + "1 OnTouchAccept", Ok, "wait 1");
			game.AssertMessage(137);
			// Accepting with the OK gives 137, and on the server Dan's alliance becomes Ann's.
			Assert.Equal(game.gl.User.alliance_id, dan.AllianceId);

			// The ban button is hidden until OnTouchConfig switches the view to its edit mode.
			Assert.Null(game.Active(Manage + "1/ban_button"));
			game.Run(Close, "tap AllianceManageVC(Clone) OnTouchConfig", "tap " + Manage + "1 OnTouchBan", Ok, "wait 1");
			game.AssertMessage(167);
			// The ban gives 167, puts Dan's alliance back to 0, and removes his row.
			Assert.Equal(0, dan.AllianceId);
			Assert.Null(game.Active(Manage + "1"));

			game.Run(Close, "tap AllianceManageVC(Clone) OnTouchOption0", Ok, "wait 1");
			AtoServer.Alliance a = game.Server.Game.Alliance(game.gl.User.alliance_id);
			// Toggling option 0 leaves the array as {0, TurnNum + 60, 0}: the second entry holds
			// the turn 60 ahead.
			Assert.Equal(new[] { 0, game.gl.TurnNum + 60, 0 }, a.option);

			game.Run("tap AllianceManageVC(Clone) OnTouchWithdraw", Ok, "wait 1");
			// The master's withdraw closes the alliance with 138 and closes the manage view.
			game.AssertMessage(138);
			game.Run(Close);
			Assert.Null(game.Active("AllianceManageVC(Clone)"));
			Assert.Equal(0, game.gl.User.alliance_id);
			// The 40 founding credits come back, 60 to 100, and the server no longer has an
			// alliance by that name.
			Assert.Equal(100, game.gl.Credit);
			Assert.Empty(game.Server.Game.Alliances.FindAll(x => x.name == "Sun Wings"));
		}
	}

	[Fact]
	public void TheMasterRejectsAnApplicationAndTheOptionWaits60Turns()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			game.Run(Close, "wait 1", "tap AllianceListVC(Clone) OnTouchBack");
			AtoServer.User dan = Applicant(game, "Dan", game.gl.User.alliance_id);
			// Cancel in the accept box rejects Dan with 139; his alliance is 0 again and his
			// credits read 100.
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 7", "wait 1", "tap " + Manage + "1 OnTouchAccept", "tap MessageBoxVC(Clone)/Box/buttonCancel", "wait 1");
			game.AssertMessage(139);
			Assert.Equal(0, dan.AllianceId);
			Assert.Equal(100, dan.Credit);

			// the option changes once in 60 turns
			game.Run(Close, "tap AllianceManageVC(Clone) OnTouchOption0", Ok, "wait 1", "tap AllianceManageVC(Clone) OnTouchOption0");
			game.AssertMessage(159);
			Assert.Equal(0, game.Server.Game.Alliance(game.gl.User.alliance_id).option[0]);
		}
	}

	[Fact]
	public void AMemberLeavesTheAllianceAndGetsTheFeeBack()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			// Ann applies to Bob's alliance, row 0 of the list, and Bob approves her on the
			// server.
			game.Run("tap GameMain/GameMainCanvas OnTouchButton 6", "wait 1", "tap " + List + "scroll_content_0 OnTouchButton", "wait 1",
				"tap AllianceMemberVC(Clone) OnTouchJoin", "tap AllianceJoinVC(Clone) OnTouchJoin", Ok, "wait 1", Close);
			Assert.Equal("approve_alliance_new_member_ok", As(game, game.Server.Game.Bob, "alliance/approve_alliance_new_member", "Ann` 1"));
			game.Run("tap AllianceMemberVC(Clone) OnTouchBack", "tap AllianceListVC(Clone) OnTouchBack", "wait 130");
			Assert.Equal(1, game.gl.User.alliance_id);	// the mail check brings the approval

			game.Run("tap GameMain/GameMainCanvas OnTouchButton 7", "wait 1");
			// In Bob's manage view Ann is row 2, after Bob Air and Cid Air.
			Assert.Equal("Ann Air", game.Text(Manage + "2/company_name"));
			// A plain member's withdraw gives 136 instead of the master's 138.
			game.Run("tap AllianceManageVC(Clone) OnTouchWithdraw", Ok, "wait 1");
			game.AssertMessage(136);
			game.Run(Close);
			Assert.Null(game.Active("AllianceManageVC(Clone)"));
			Assert.Equal(0, game.gl.User.alliance_id);
			// Ann's credits are back at 100 on both sides, and her alliance is 0.
			Assert.Equal(100, game.gl.Credit);
			Assert.Equal(0, game.Server.Game.ByNickname("Ann").AllianceId);
			Assert.Equal(100, game.Server.Game.ByNickname("Ann").Credit);
		}
	}

	[Fact]
	public void TheMailboxShowsRepliesReportsAndRemovesMail()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			AtoServer.User bob = game.Server.Game.Bob, ann = game.Server.Game.ByNickname("Ann");
			// The answer is a backtick-separated list, and its second field, trimmed, is the
			// status word.
			Assert.Equal("message_send_ok", As(game, bob, "message/send_message", "Ann` Hello from Bob Air` 0` -1").Split('`')[1].Trim());

			game.Run("tap MoneyVC OnTouchButton 3", "wait 1");
			// Row 0 is a mail from admin, and Bob's mail is row 1.
			Assert.Equal("admin", game.Text(Mail + "0/userNickName"));
			Assert.Equal("Hello from Bob Air", game.Text(Mail + "1/message"));
			Assert.Equal("Bob Air", game.Text(Mail + "1/companyName"));

			// Reporting gives 178, hides that mail's report button, and marks it on the server
			// with from_route_idx -2.
			game.Run("tap " + Mail + "1/reportBtn", Ok, "wait 1");
			game.AssertMessage(178);
			Assert.Null(game.Active(Mail + "1/reportBtn"));
			Assert.Equal(-2, ann.Mail[1].from_route_idx);

			// A reply from the received tab goes to Bob as personal mail, not alliance mail, and
			// the send view closes.
			game.Run(Close, "tap " + Mail + "1/replyBtn", "type SendMessageVC(Clone)/inputMessage Thanks, Bob", "tap SendMessageVC(Clone) OnTouchSend", "wait 1");
			Assert.Null(game.Active("SendMessageVC(Clone)"));
			Assert.Contains(bob.Mail, m => m.sender == ann && m.text == "Thanks, Bob" && !m.alliance);
			game.Run("tap GameMain/MessageVC(Clone) selectTab 1");
			Assert.Equal("Thanks, Bob", game.Text("GameMain/MessageVC(Clone)/snd_message_view/snd_message_scrollLayer/snd_message_0/message"));
			// Switching back to tab 0 keeps the later row paths pointing at received mail.
			game.Run("tap GameMain/MessageVC(Clone) selectTab 0");

			game.Run("tap " + Mail + "0/removeBtn", Ok, "wait 1");
			// Removing row 0 moves Bob's mail up into row 0, and the server keeps one mail.
			Assert.Equal("Hello from Bob Air", game.Text(Mail + "0/message"));
			Assert.Null(game.Active(Mail + "1"));
			Assert.Single(ann.Mail);

			game.Run("tap GameMain/MessageVC(Clone) OnRemoveAll", Ok, "wait 1");
			Assert.Null(game.Active(Mail + "0"));
			// Remove-all empties the list on both sides.
			Assert.Empty(ann.Mail);
		}
	}

	[Fact]
	public void TheMasterApprovesAnApplicationAndAcceptsACodeShareFromTheAllianceMail()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			game.Run(Close, "wait 1", "tap AllianceListVC(Clone) OnTouchBack");
			AtoServer.User dan = Applicant(game, "Dan", game.gl.User.alliance_id), ann = game.Server.Game.ByNickname("Ann");

			// Tab 1 of the message view holds alliance mail, where Dan's application arrives with
			// an Approve button.
			game.Run("tap MoneyVC OnTouchButton 3", "wait 1", "tap GameMain/MessageVC(Clone) selectMessageTab 1");
			Assert.Equal("Dan Air asks to join Sun Wings.", game.Text(AllianceMail + "0/message"));
			Assert.Equal("Approve", game.Text(AllianceMail + "0/codeshareBtnText"));
			game.Run("tap " + AllianceMail + "0/btnPanel/codeshareBtn", Ok, "wait 1");
			game.AssertMessage(137);
			// Approval through the mail gives 137, removes the mail, and puts Dan in Ann's
			// alliance.
			Assert.Null(game.Active(AllianceMail + "0"));
			Assert.Equal(ann.AllianceId, dan.AllianceId);

			// Dan asks for a code share on the route both fly; the request stays listed until the answer's message closes
			AtoServer.Route r = ann.Routes[0];
			// The request names Ann's company, the route's two city ids and its classify, which
			// match ann.Routes[0].
			As(game, dan, "alliance/request_code_share", "Ann Air` " + r.city[0] + "` " + r.city[1] + "` " + r.classify);
			// UpdateMessageVC reloads the mail, so Dan's new request shows as row 0 before the
			// accept.
			game.Run(Close, "tap GameMain/MessageVC(Clone) UpdateMessageVC", "wait 1", "tap " + AllianceMail + "0/btnPanel/codeshareBtn", Ok, "wait 1");
			game.AssertMessage(146);
			// An accepted code share sets cs to 4 on Ann's route on both sides, and Dan gets an
			// alliance mail with codeshare 3.
			Assert.Equal(4, game.gl.Route[0, 0].cs);
			Assert.Equal(4, r.cs);
			Assert.Contains(dan.Mail, m => m.alliance && m.codeshare == 3);
			// The request row stays until the answer's box closes, then disappears, and no
			// alliance mail is left on the server.
			Assert.NotNull(game.Active(AllianceMail + "0"));
			game.Run(Close, "wait 1");
			Assert.Null(game.Active(AllianceMail + "0"));
			Assert.Empty(ann.Mail.FindAll(m => m.alliance));

			// a mail written on the alliance tab goes to every member
			game.Run("tap GameMain/MessageVC(Clone) OnTouchWrite", "type SendMessageVC(Clone)/inputMessage Welcome aboard", "tap SendMessageVC(Clone) OnTouchSend", "wait 1");
			Assert.Contains(dan.Mail, m => m.alliance && m.sender == ann && m.text == "Welcome aboard");
		}
	}

	[Fact]
	public void ARejectionADenialAndAStaleCodeShareRequestTakeTheirBranches()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			game.Run(Close, "wait 1", "tap AllianceListVC(Clone) OnTouchBack");
			AtoServer.User dan = Applicant(game, "Dan", game.gl.User.alliance_id), eve = Applicant(game, "Eve", game.gl.User.alliance_id);
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			// Dan is approved through the server, so only Eve's application stays in the mailbox,
			// as row 0.
			As(game, ann, "alliance/approve_alliance_new_member", "Dan` 1");

			game.Run("tap MoneyVC OnTouchButton 3", "wait 1", "tap GameMain/MessageVC(Clone) selectMessageTab 1", "tap " + AllianceMail + "0/btnPanel/cancelBtn", "wait 1");
			// The cancel button rejects Eve with 139, and her alliance is 0.
			game.AssertMessage(139);
			Assert.Equal(0, eve.AllianceId);

			// a denied request: the requester hears of it and loses the waiting route
			AtoServer.Route r = ann.Routes[0];
			string request = "Ann Air` " + r.city[0] + "` " + r.city[1] + "` " + r.classify;
			As(game, dan, "alliance/request_code_share", request);
			game.Run(Close, "tap GameMain/MessageVC(Clone) UpdateMessageVC", "wait 1", "tap " + AllianceMail + "0/btnPanel/cancelBtn", Ok, "wait 1");
			// The denial gives 149 and leaves the route's cs at 0; Dan gets an alliance mail with
			// codeshare 4.
			game.AssertMessage(149);
			game.Run(Close, "wait 1");
			Assert.Null(game.Active(AllianceMail + "0"));
			Assert.Equal(0, r.cs);
			Assert.Contains(dan.Mail, m => m.alliance && m.codeshare == 4);
			// Dan still has one route, his own.
			Assert.Single(dan.Routes);

			// the requester leaves before the answer: the server refuses it and the mail goes
			As(game, dan, "alliance/request_code_share", request);
			game.Run("tap GameMain/MessageVC(Clone) UpdateMessageVC", "wait 1");
			// The trailing 0 makes Dan leave the alliance after his request is already loaded in
			// Ann's mailbox.
			As(game, dan, "alliance/join_alliance", dan.AllianceId + "` 0");
			game.Run("tap " + AllianceMail + "0/btnPanel/codeshareBtn", Ok, "wait 1");
			game.AssertMessage(15);
			// The server refuses the accept with 15 and [wrong_slave_route_info], the mail is
			// removed, and cs stays 0.
			Assert.Equal("[wrong_slave_route_info]", game.gl.MessageAdd);
			Assert.Null(game.Active(AllianceMail + "0"));
			Assert.Equal(0, game.gl.Route[0, 0].cs);
		}
	}

	[Fact]
	public void TheRequesterTakesADenialAndAnAcceptedCodeShareFromTheMail()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			Found(game, "Sun Wings");
			game.Run(Close, "wait 1", "tap AllianceListVC(Clone) OnTouchBack");
			AtoServer.User dan = Applicant(game, "Dan", game.gl.User.alliance_id), ann = game.Server.Game.ByNickname("Ann");
			As(game, ann, "alliance/approve_alliance_new_member", "Dan` 1");
			AtoServer.Route r = dan.Routes[0];
			string request = "Dan Air` " + r.city[0] + "` " + r.city[1] + "` " + r.classify;

			// the next turn loads the waiting route; the denial's OK drops it and keeps the own route
			As(game, ann, "alliance/request_code_share", request);
			// Ahead is static, so the value set here holds for the turn change that follows.
			AtoServer.Game.Ahead = System.TimeSpan.FromHours(1);
			game.Run("wait 240", "tap TurnOverVC(Clone) OnTouchDestroy");
			// The new turn loads the waiting route as Ann's second route, with cs 1.
			Assert.Equal(1, game.gl.Route[0, 1].cs);
			As(game, dan, "alliance/deny_code_share", r.idx.ToString());
			// After Dan's denial, the mail's button drops the waiting route: one route is left,
			// its cs is 0, and the server keeps no alliance mail.
			game.Run("tap MoneyVC OnTouchButton 3", "wait 1", "tap GameMain/MessageVC(Clone) selectMessageTab 1", "tap " + AllianceMail + "0/btnPanel/codeshareBtn", "wait 1");
			Assert.Null(game.Active(AllianceMail + "0"));
			Assert.Equal(1, game.gl.RouteNum[0]);
			Assert.Equal(0, game.gl.Route[0, 0].cs);
			Assert.Empty(ann.Mail.FindAll(m => m.alliance));

			// an accepted request: the mail's OK takes the partner's schedule and fares
			As(game, ann, "alliance/request_code_share", request);
			As(game, dan, "alliance/accept_code_share", r.idx.ToString());
			// A larger Ahead is set for the next turn change, which brings in Dan's acceptance.
			AtoServer.Game.Ahead = System.TimeSpan.FromHours(2);
			game.Run("tap GameMain/MessageVC(Clone) OnTouchClose", "wait 240", "tap TurnOverVC(Clone) OnTouchDestroy",
				"tap MoneyVC OnTouchButton 3", "wait 1", "tap GameMain/MessageVC(Clone) selectMessageTab 1", "tap " + AllianceMail + "0/btnPanel/codeshareBtn", "wait 1");
			Assert.Equal(2, game.gl.Route[0, 1].cs);
			// The accepted route has cs 2 and takes Dan's schedule and first fare, and the
			// server's copy of Ann's second route agrees.
			Assert.Equal(r.schedule, game.gl.Route[0, 1].schedule);
			Assert.Equal(r.fare[0], game.gl.Route[0, 1].fare[0]);
			Assert.Equal(2, ann.Routes[1].cs);
			Assert.Null(game.Active(AllianceMail + "0"));
		}
	}

	[Fact]
	public void TheAlarmsShowTheNoticeLeadToTheirScreenAndAreRemoved()
	{
		using (Game game = new Game()) {
			game.Play("Ann");
			const string Alarm = "GameMain/AlarmVC(Clone)/alarmScrollLayer/alarm";
			// Money button 2 opens the alarm view on its notice tab, whose first notice is the
			// welcome text.
			game.Run("tap MoneyVC OnTouchButton 2", "wait 1");
			Assert.StartsWith("Welcome to Air Tycoon Online 2.", game.Text("GameMain/AlarmVC(Clone)/noticeScrollLayer/notice0/noticeMsg"));
			game.Run("tap GameMain/AlarmVC(Clone) SelectTab 0");
			// On the alarm tab, row 0 is the pilots' salary alarm and row 1 the fuel alarm.
			Assert.Equal("Your pilots are unhappy with their salary.", game.Text(Alarm + "0/alarmMsg"));
			Assert.Equal("1960. 01", game.Text(Alarm + "0/alarmDate"));
			Assert.Equal("You are running out of fuel in your tanks.", game.Text(Alarm + "1/alarmMsg"));

			// The go button of the fuel alarm opens the fuel trade view.
			game.Run("tap " + Alarm + "1/goBtn");
			Assert.NotNull(game.Active("FuelTradeVC(Clone)"));
			game.Run("tap FuelTradeVC(Clone) OnTouchClose", "tap " + Alarm + "0/deleteBtn", "wait 1");
			// Deleting row 0 moves the fuel alarm up; the server keeps a single alarm, with
			// msg_index 12.
			Assert.Equal("You are running out of fuel in your tanks.", game.Text(Alarm + "0/alarmMsg"));
			Assert.Null(game.Active(Alarm + "1"));
			AtoServer.User ann = game.Server.Game.ByNickname("Ann");
			Assert.Equal(12, ann.Alarms[0].msg_index);
			Assert.Single(ann.Alarms);

			game.Run("tap GameMain/AlarmVC(Clone) OnRemoveAll", Ok, "wait 1");
			Assert.Null(game.Active(Alarm + "0"));
			// Remove-all clears the view, sets AlarmNum to 0, and empties the server's list.
			Assert.Equal(0, game.gl.AlarmNum);
			Assert.Empty(ann.Alarms);
		}
	}
}
