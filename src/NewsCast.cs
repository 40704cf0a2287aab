/*
 * Scrolls a news ticker in a UI Text, one character every 0.1 seconds. Characters are taken from
 * the front of the static text queue and appended to a 50-character window. Whenever the queue
 * runs dry, a random headline from idleList is appended. Other code can queue messages through the
 * static AddItem and read the static aliensKilled count.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewsCast : MonoBehaviour {

	public static List<string> idleList;
	public static int aliensKilled = 0;
	/// <summary>
	/// Starts with one space so the first tick has a character to take. The tick refills the queue
	/// the moment it empties, keeping it non-empty for Substring(0,1).
	/// </summary>
	public static string text = " ";
	private float timer;
	/// <summary>
	/// Starts longer than the window, so the first tick trims it to 50 spaces and the ticker
	/// scrolls in from blank.
	/// </summary>
	private string screentxt = "                                                                                               ";
	private float delay = 0.1f;

	// Use this for initialization
	void Start () {
		// The list is static and rebuilt here, so calling AddIdleListItem before this Start would
		// hit a null list.
		idleList = new List<string> ();
		AddIdleListItem ("Going Green - Remember to love trees!");
		AddIdleListItem ("Justin Bieber: \"I like trains\"");
		AddIdleListItem ("Twitter: #Valbevik");
		AddIdleListItem ("Neo-York-2 Citizens happiest in the whole world!");
		AddIdleListItem ("Breaking News - Town Breaking");
		AddIdleListItem ("Fire Sale at the Alien Hardware Store!");
		AddIdleListItem ("Twitter: #Valbevik");
		AddIdleListItem ("Poll: Mayor of Neo-York-2 to be reelected forever");
		AddIdleListItem ("#VerifyVenuz");
		AddIdleListItem ("Giant Squid attacks monastery");
		AddIdleListItem ("Neo-York-2 Party Committee: \"We need more confetti!\"");
		AddIdleListItem ("Local pie eating contest ruined by bad cooks");
		AddIdleListItem ("Engineers on strike: \"We don't feel we need to make it work\"");
		AddIdleListItem ("Man mysteriously emerges from the bottom of the ocean. Rescue workers: \"We didn't even know something was there\"");
		AddIdleListItem ("Athletes succesfully ascent worlds' shallowest tower to promote diversity");
		AddIdleListItem ("Plane crashes into Unicorn reserve. Sparkles everywhere");
		AddIdleListItem ("Real Estate skyrockets as the market appears on fire");
	}

	void FixedUpdate () {
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the 0.1 s delay spans
		// several fixed steps at the default 0.02 s.
		timer -= Time.deltaTime; // time since last gameLoop was executed
		if (timer <= 0) {
			timer = delay;
			string currentChar = text.Substring(0,1);
			text = text.Substring(1, text.Length - 1);
			screentxt += currentChar;
			// keep screentxt only the right size
			while(screentxt.Length > 50){
				screentxt = screentxt.Substring(1, screentxt.Length - 1);
			}
			if(text.Length == 0){
				sayIdleMessage ();
			}
		}
		GetComponent<UnityEngine.UI.Text> ().text = screentxt;
	}

	void sayIdleMessage(){
		// Random.Range's int form leaves out its maximum, so the index stays below Count.
		AddItem (idleList [Random.Range (0, idleList.Count)]);
	}

	public static void AddItem(string str){
		// Appends after whatever is still queued, wrapped in dashes, so messages play in order.
		text += "-- " + str + "  --";
	}
	public static void AddIdleListItem(string str){
		idleList.Add (str);
	}
}
