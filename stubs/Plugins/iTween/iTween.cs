// Stand-in for the bought asset iTween: no tweening, the end value is applied at once and "oncomplete" is sent at once.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is silently dropped here, whereas iTween logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (target == null)
			return;
		bool local = IsLocal(args, false);
		Vector3 pos = local ? target.transform.localPosition : target.transform.position;
		if (args.ContainsKey("position"))
			pos = (Vector3)args["position"];
		pos = Axes(args, pos);
		if (local)
			target.transform.localPosition = pos;
		else
			target.transform.position = pos;
		Complete(target, args);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		if (target == null)
			return;
		bool local = IsLocal(args, false);
		Vector3 rot = local ? target.transform.localEulerAngles : target.transform.eulerAngles;
		if (args.ContainsKey("rotation"))
			rot = (Vector3)args["rotation"];
		rot = Axes(args, rot);
		if (local)
			target.transform.localEulerAngles = rot;
		else
			target.transform.eulerAngles = rot;
		Complete(target, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		if (target == null)
			return;
		target.transform.eulerAngles = rotation;
	}

	static bool IsLocal(Hashtable args, bool fallback)
	{
		return args.ContainsKey("islocal") ? Convert.ToBoolean(args["islocal"]) : fallback;
	}

	static Vector3 Axes(Hashtable args, Vector3 v)
	{
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	static void Complete(GameObject target, Hashtable args)
	{
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null)
			receiver = target;
		if (args.ContainsKey("oncompleteparams"))
			receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
