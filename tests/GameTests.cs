/*
 * Plays scenes by calling Program.Start and then feeding scripted input lines (wait, click, press,
 * move, release) to Program.Run. It then checks sprite names, texts, particle rates, time scale,
 * camera position and the "sound: name" lines written to the console. Every test gets a fresh
 * instance whose constructor resets the shared state first. The helpers find objects by name in
 * Player.objects, so a misspelt name makes First throw rather than return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Plays the game through the start's levels and commands. The stand-in keeps
// the level in statics, so the tests stay in this one class, which runs one at a time.
public class GameTests {

	/// <summary>
	/// Captures everything written to the console during one test, which Sounds then reads back.
	/// </summary>
	readonly StringWriter output=new StringWriter();

	public GameTests(){
		// Gives each test a new empty prefs file, so a high score saved by one test is never read
		// by another.
		PlayerPrefs.path=Path.GetTempFileName();
		// A death sets the time scale to 0.2, and a test can end before it recovers.
		Time.timeScale=1;
		// Door.doors is static and would otherwise keep doors from earlier tests, breaking the
		// one-door check after a reload.
		Door.doors.Clear();
		Console.SetOut(output);
	}

	static void Run(params string[] lines){
		// Lines run strictly in order, so each wait sees the effect of the clicks and drags before
		// it.
		foreach(string line in lines){Program.Run(line);}
	}

	static GameObject[] Children=>GameObject.FindGameObjectsWithTag("Child");

	static float FaderAlpha=>Find("Fader").GetComponent<SpriteRenderer>().color.a;

	string Sounds=>output.ToString();

	static GameObject Find(string name)=>Player.objects.First(o=>o.name==name);

	static string SpriteOf(string name)=>Find(name).GetComponent<SpriteRenderer>().sprite.name;

	static string TextOf(string name)=>Find(name).GetComponent<TextMesh>().text;

	static float Particles(string name)=>Find(name).GetComponent<ParticleSystem>().emission.rateOverTime;

	// Starts the game, opens the box at x and drags the first child into it.
	static GameObject PutChildIn(float x){
		Program.Start(1);
		// The first child is born at (0,-3) at 4 s. It is grabbed there and dropped on the box the
		// click has just opened.
		Run("wait 4.1",$"click {x} 0","press 0 -3",$"move {x} 0","release");
		// Single throws unless exactly one tagged child exists, so a failed drop stops the test
		// here.
		return Player.objects.Single(o=>o.tag=="Child");
	}

	[Fact]
	public void ClickOnTitleFadesOutAndLoadsTheGameWithTheHighScore(){
		PlayerPrefs.SetInt("HighScore",7);
		Program.Start(0);
		// At 1 s the fader is opaque but the level is still 0. The load comes 1.1 s later, and the
		// fade back to clear comes 1.1 s after that.
		Run("click 0 0","wait 1");
		Assert.Equal(1,FaderAlpha);
		Assert.Equal(0,Application.loadedLevel);
		Run("wait 1.1");
		Assert.Equal(1,Application.loadedLevel);
		Run("wait 1.1");
		Assert.Equal(0,FaderAlpha);
		Assert.Equal("7",TextOf("High Score"));
	}

	[Fact]
	public void ChildrenAreBornOnTimeAndRaiseTheSavedHighScore(){
		Program.Start(1);
		// Stops 0.1 s before the 4 s birth, while the loving particles still emit at rate 1.
		Run("wait 3.9");
		Assert.Empty(Children);
		Assert.Equal(1,Particles("Loving Particles"));
		Run("wait 0.2");
		Assert.Equal(new Vector3(0,-3,0),Children.Single().transform.position);
		Assert.Equal("1",TextOf("Child Count"));
		Assert.Equal(0,Particles("Loving Particles"));
		Run("wait 10");
		Assert.Equal("2",TextOf("High Score"));
		// Restarting keeps "2", which shows the high score was read back from PlayerPrefs.
		Program.Start(1);
		Run("wait 0.1");
		Assert.Equal("2",TextOf("High Score"));
	}

	[Fact]
	public void AClickOpensAndClosesABox(){
		Program.Start(1);
		Run("wait 0.1","click 4 0");
		Assert.Equal("Oven open",SpriteOf("Oven"));
		Assert.Equal(10,Particles("Oven Open Particles"));
		Assert.NotEqual(Vector3.one,Find("Oven").transform.localScale);
		Run("wait 1","click 4 0");
		Assert.Equal("Oven closed",SpriteOf("Oven"));
		Assert.Equal(0,Particles("Oven Open Particles"));
		Assert.Matches("sound: Oven open\\s+sound: Oven close",Sounds);
	}

	[Fact]
	public void ADraggedChildGoesOnlyIntoAnOpenBoxWithRoom(){
		Program.Start(1);
		Run("wait 4.1","press 0 -3","move 4 0","release");
		GameObject child=Children.Single();
		Assert.Equal(4,child.transform.position.x);
		// A drop on the closed box leaves the child at x 4. The child is then moved to (2,2), the
		// box is opened and the child is dragged in.
		Run("press 4 0","move 2 2","release","click 4 0","press 2 2","move 4 0","release","wait 0.1");
		Assert.False(child.active || child.GetComponent<Renderer>().enabled);
		Assert.Same(child,Find("Oven").GetComponent<DangerousBlock>().myChiled);
		Assert.Equal("Oven closed",SpriteOf("Oven"));
		Assert.Equal(0,Particles("Oven Open Particles"));
		Assert.Contains("sound: Oven use",Sounds);
		Assert.Equal("timer 1",SpriteOf("Timer"));
		Assert.True(Find("Danger").active);
		GM.myGM.SpawnChild();
		// The occupied box must not take a second child, so exactly one child is still found.
		Run("click 4 0","press 0 -3","move 4 0","release");
		Assert.Single(Children);
	}

	[Fact]
	public void ADangerousBoxKillsItsChildAtTheEndOfItsTimer(){
		PutChildIn(4);
		// At 2.9 s the timer shows frame 4. At 3.1 s it has run out.
		Run("wait 2.9");
		Assert.Equal("timer 4",SpriteOf("Timer"));
		Run("wait 0.2");
		Assert.Equal("dead",SpriteOf("Life 3"));
		Assert.Equal(0.2f,Time.timeScale);
		Assert.NotEqual(new Vector3(0,0,-10),Camera.main.transform.position);
		Assert.Contains("sound: hurt",Sounds);
		Run("wait 3");
		Assert.Equal(1,Time.timeScale);
		Assert.Equal(new Vector3(0,0,-10),Camera.main.transform.position);
	}

	[Fact]
	public void AChildIsTakenBackOutOfAnOpenDangerousBox(){
		GameObject child=PutChildIn(4);
		// The child is pulled out before the timer ends, so waiting 3.5 s costs no life.
		Run("click 4 0","press 4 0","move 0 2","release","wait 3.5");
		Assert.True(child.active && child.GetComponent<Renderer>().enabled);
		Assert.Equal(new Vector3(0,2,-10),child.transform.position);
		Assert.Equal("life",SpriteOf("Life 3"));
	}

	[Fact]
	public void ASafeBoxGivesItsChildBack(){
		// The box at x -4 is safe and returns its child after about 3 s.
		GameObject child=PutChildIn(-4);
		Run("wait 3.1");
		Assert.True(child.active && child.GetComponent<Renderer>().enabled);
		Assert.Equal("life",SpriteOf("Life 3"));
	}

	[Fact]
	public void TheThirdLostLifeEndsTheGameAndReloadsTheLevel(){
		Program.Start(1);
		Run("wait 17.5");
		GM.myGM.LoseHP();
		GM.myGM.LoseHP();
		Assert.DoesNotContain("sound: lose",Sounds);
		GM.myGM.LoseHP();
		// Another dangerous box times out during the wait.
		GM.myGM.LoseHP();
		// Only the third loss plays the lose sound. The extra loss must not repeat it.
		Assert.Single(Regex.Matches(Sounds,"sound: lose"));
		Run("wait 4");
		Assert.Equal(1,FaderAlpha);
		Assert.Equal("door open",SpriteOf("Door"));
		Run("wait 1.2");
		// After the reload the door is closed again, and only the new scene's door is registered.
		Assert.Equal("door closed",SpriteOf("Door"));
		Assert.Single(Door.doors);
	}

	[Fact]
	public void TheDoorOpensOnceAfterTheTalkAndItsToyDrawsTheChildren(){
		Program.Start(1);
		Run("wait 14.1");
		Assert.True(Find("Talk Bubble").active);
		GM.myGM.SpawnChild();
		// The talk starts at 14.1 s. The door is still closed at 16.9 s and open at 17.2 s.
		Run("wait 2.8");
		Assert.Equal("door closed",SpriteOf("Door"));
		Run("wait 0.3");
		Assert.False(Find("Talk Bubble").active);
		Assert.Equal("door open",SpriteOf("Door"));
		Assert.False(Find("Door").GetComponent<Collider2D>().enabled);
		Run("wait 1");
		Assert.Single(Regex.Matches(Sounds,"sound: door"));
		// All children have been drawn to the right of x 0.9 by the door's toy.
		Assert.All(Children,c=>Assert.True(c.transform.position.x>0.9f));
	}

	[Fact]
	public void TheLampBobsTheHeartLoopsAndTheBubblePulses(){
		Program.Start(1);
		Run("wait 0.05");
		float y=Find("Lamp").transform.position.y;
		GM.myGM.ShowTalkBubble(3);
		Run("wait 0.1");
		Assert.NotEqual(y,Find("Lamp").transform.position.y);
		Assert.Equal("heart 2",SpriteOf("Heart"));
		Assert.NotEqual(Vector3.one,Find("Talk Bubble").transform.localScale);
		// The heart moves from frame 2 to frame 1 within the next 0.1 s.
		Run("wait 0.1");
		Assert.Equal("heart 1",SpriteOf("Heart"));
	}
}
