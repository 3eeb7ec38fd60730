// The start: does the Unity player's part. It builds the game's two levels in code, as Unity's scene
// files would hold them (every sprite and sound is a blank placeholder with a name), loads the
// title and runs frames for the mouse commands typed on standard input.
using System;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Builds the title level, then runs each line read from standard input until input ends, so a
	/// script of commands can be piped in.
	/// </summary>
	public static void Main(){
		Start(0);
		for(string line;(line=Console.ReadLine())!=null;){
			Run(line);
		}
	}

	/// <summary>
	/// LoadLevel only records the index, and the level builder runs at the end of the zero-second
	/// Frame(0), so the new objects get Awake and Start at the next frame.
	/// </summary>
	public static void Start(int level){
		Player.levels=new Action[]{Title,Game};
		Application.LoadLevel(level);
		Player.Frame(0);
	}

	// Runs one typed command.
	public static void Run(string line){
		string[] w=line.Split(' ',StringSplitOptions.RemoveEmptyEntries);
		// Coordinates are read only when the command has at least three words; otherwise the mouse
		// keeps its last position, so release acts where the mouse already is.
		Vector3 at=w.Length>2?new Vector3(float.Parse(w[1]),float.Parse(w[2]),0):Input.mousePosition;
		switch(w.Length>0?w[0]:""){
			case "press": Step(at,true); break;
			case "move": Step(at,Input.GetMouseButton(0)); break;
			case "release": Step(at,false); break;
			// Two frames: the first sees GetMouseButtonDown, and the second sees the button up.
			case "click": Step(at,true); Step(at,false); break;
			case "wait":
				// Runs whole 60 Hz frames, so wait 1.5 gives 90 frames and wait 0.001 rounds to
				// none.
				for(int i=(int)Math.Round(float.Parse(w[1])*60);i>0;i--){Player.Frame(1/60f);}
				break;
			case "look": Player.Look(); break;
			default: Console.WriteLine("commands: press X Y, move X Y, release, click X Y, wait SECONDS, look"); break;
		}
	}

	static void Step(Vector3 at,bool held){
		Player.Mouse(at,held);
		Player.Frame(1/60f);
	}

	static void Title(){
		MainCamera();
		Fader(0);
		Make("Title",0,0,"title").AddComponent<StartScene>();
	}

	static void Game(){
		MainCamera().AddComponent<Shaker>();
		// Unlike the title, the game starts fully black.
		Fader(1);
		GameObject gm=Make("GM",0,0);
		GM manager=gm.AddComponent<GM>();
		gm.AddComponent<AudioSource>().clip=Clip("hurt");
		Make("LoseSound",0,0,null,gm.transform).AddComponent<AudioSource>().clip=Clip("lose");
		// A misspelt field name makes GetField give null and SetValue throw, so these strings must
		// match the GM fields exactly.
		Player.Set(manager,"deadSprite",Sprite("dead"));
		Player.Set(manager,"healthSprites",new[]{Life(1),Life(2),Life(3)});
		Player.Set(manager,"spawnPoint",Make("Spawn Point",0,-3).transform);
		Player.Set(manager,"childCountText",Make("Child Count",-8,-4).AddComponent<TextMesh>());
		Player.Set(manager,"highScoreText",Make("High Score",8,4).AddComponent<TextMesh>());
		Player.Set(manager,"LovingPaticals",Make("Loving Particles",0,-3).AddComponent<ParticleSystem>());
		GameObject bubble=Make("Talk Bubble",0,2,"talk bubble");
		bubble.AddComponent<WobaWoba>();
		// Inactive from the start, so the bubble's WobaWoba gets no Awake, Start or Update until
		// something activates it.
		bubble.active=false;
		Player.Set(manager,"talkBubble",bubble);
		GameObject child=Make("Child",0,0,"child");
		child.tag="Child";
		child.AddComponent<Rigidbody2D>();
		child.AddComponent<BoxCollider2D>();
		// Taken out of the level list, so it is neither drawn nor updated nor found by tag, and is
		// reached only through ChildObject.
		Player.objects.Remove(child);
		manager.ChildObject=child;
		GameObject hand=Make("Hand",0,0);
		hand.AddComponent<SpringJoint2D>();
		hand.AddComponent<CatchKid>();
		Box("Oven",4,true);
		Box("Bed",-4,false);
		GameObject door=Make("Door",8,0,"door closed");
		door.AddComponent<AudioSource>().clip=Clip("door");
		door.AddComponent<BoxCollider2D>().size=new Vector3(2,2,0);
		Door doorScript=door.AddComponent<Door>();
		Player.Set(doorScript,"openSprite",Sprite("door open"));
		Player.Set(doorScript,"activatePointsOnOpen",new[]{Make("Toy",11,0,"toy").AddComponent<AttractionPoint>()});
		Player.Set(Make("Lamp",-6,3,"lamp").AddComponent<Oscillation>(),"freq",0.5f);
		Player.Set(Make("Heart",6,3,"heart 1").AddComponent<SpriteAnimation>(),"frames",new[]{Sprite("heart 1"),Sprite("heart 2")});
	}

	/// <summary>
	/// Sprite and sound names come from the box name, so Oven gives Oven closed, Oven open and Oven
	/// open with child.
	/// </summary>
	static void Box(string name,float x,bool isDangerous){
		GameObject box=Make(name,x,0,name+" closed");
		box.AddComponent<BoxCollider2D>().size=new Vector3(2,2,0);
		DangerousBlock block=box.AddComponent<DangerousBlock>();
		block.isDangerous=isDangerous;
		Player.Set(block,"closeSprite",Sprite(name+" closed"));
		Player.Set(block,"openSprite",Sprite(name+" open"));
		Player.Set(block,"openWithChiledSprite",Sprite(name+" open with child"));
		Player.Set(block,"openSFX",Clip(name+" open"));
		Player.Set(block,"closeSFX",Clip(name+" close"));
		Player.Set(block,"useSound",Clip(name+" use"));
		Player.Set(block,"activateWhenOpen",Make(name+" Open Particles",0,0,null,box.transform).AddComponent<ParticleSystem>());
		Player.Set(block,"activateWhenChildIsIn",Make(name+" Child Particles",0,0,null,box.transform).AddComponent<ParticleSystem>());
		// Timer sits 1.5 above the box, and Danger 0.5 above the timer (2 above the box); making
		// the timer inactive hides both, since activeInHierarchy checks the parents.
		GameObject timer=Make("Timer",0,1.5f,"timer 1",box.transform);
		Player.Set(timer.AddComponent<TimerUI>(),"progressSprites",new[]{Sprite("timer 1"),Sprite("timer 2"),Sprite("timer 3"),Sprite("timer 4")});
		Make("Danger",0,0.5f,"danger",timer.transform);
		timer.active=false;
	}

	static GameObject MainCamera(){
		GameObject camera=Make("Main Camera",0,0);
		// With x and y at 0, ScreenToWorldPoint only adds the camera position, so typed X Y act as
		// world x and y, and OverlapPointAll ignores z.
		camera.transform.position=new Vector3(0,0,-10);
		camera.AddComponent<Camera>();
		return camera;
	}

	static void Fader(float alpha){
		GameObject fader=Make("Fader",0,0,"black");
		fader.GetComponent<SpriteRenderer>().color=new Color(0,0,0,alpha);
		fader.AddComponent<ScreenFader>();
	}

	/// <summary>
	/// Lives 1 to 3 sit at x -8, -7 and -6 along y 4.
	/// </summary>
	static SpriteRenderer Life(int n)=>Make("Life "+n,n-9,4,"life").GetComponent<SpriteRenderer>();

	static GameObject Make(string name,float x,float y,string sprite=null,Transform parent=null){
		GameObject o=new GameObject(name);
		// The parent is set before localPosition, so x and y are relative to the parent when there
		// is one.
		o.transform.parent=parent;
		o.transform.localPosition=new Vector3(x,y,0);
		if(sprite!=null){o.AddComponent<SpriteRenderer>().sprite=Sprite(sprite);}
		return o;
	}

	static Sprite Sprite(string name)=>new Sprite{name=name};

	static AudioClip Clip(string name)=>new AudioClip{name=name};
}
