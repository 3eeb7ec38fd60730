// A plain stand-in for the Unity engine, not the engine: only the members that the game's scripts,
// the start (example/) and the tests call. Player does the Unity player's part: frames, messages,
// coroutines, invokes, the mouse, levels, and a look at what the screen would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class SerializeField : Attribute {}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min,float max){}
	}

	public struct Vector3 {
		public float x,y,z;
		public static readonly Vector3 one=new Vector3(1,1,1), up=new Vector3(0,1,0);

		public Vector3(float x,float y,float z){
			this.x=x;this.y=y;this.z=z;
		}

		public static Vector3 operator+(Vector3 a,Vector3 b)=>new Vector3(a.x+b.x,a.y+b.y,a.z+b.z);
		public static Vector3 operator-(Vector3 a,Vector3 b)=>a+b*-1;
		public static Vector3 operator*(Vector3 a,float f)=>new Vector3(a.x*f,a.y*f,a.z*f);
	}

	public struct Quaternion {
		public static readonly Quaternion identity;
	}

	public struct Color {
		// Only the alpha is kept: nothing reads the colour.
		public float a;

		public Color(float r,float g,float b,float a){
			this.a=a;
		}
	}

	public static class Mathf {
		public const float PI=(float)Math.PI;
		public static float Sin(float f)=>(float)Math.Sin(f);
	}

	public static class Random {
		static System.Random random=new();
		public static float value=>(float)random.NextDouble();
	}

	public static class Time {
		public static float deltaTime,timeScale=1,fixedDeltaTime=0.02f;
	}

	public static class Screen {
		public static bool fullScreen;
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool held,down;
		/// <summary>
		/// The button argument is ignored, so every button reads the one mouse state, whereas Unity
		/// tracks buttons 0, 1 and 2 apart.
		/// </summary>
		public static bool GetMouseButton(int button)=>held;
		public static bool GetMouseButtonDown(int button)=>down;
	}

	public static class Application {
		public static int loadedLevel;
		internal static int next=-1;

		public static void LoadLevel(int index){
			next=index;
		}
	}

	// Kept in the file at path, so the values survive a restart of the program.
	public static class PlayerPrefs {
		public static string path="PlayerPrefs.txt";

		static Dictionary<string,int> Read()=>File.Exists(path)?File.ReadAllLines(path).Select(l=>l.Split('=')).ToDictionary(p=>p[0],p=>int.Parse(p[1])):new Dictionary<string,int>();

		public static int GetInt(string key)=>Read().TryGetValue(key,out int value)?value:0;

		public static void SetInt(string key,int value){
			Dictionary<string,int> values=Read();
			values[key]=value;
			File.WriteAllLines(path,values.Select(p=>p.Key+"="+p.Value));
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// Copies only this object's own components, field by field, whereas Unity's Instantiate
		/// also copies the children.
		/// </summary>
		public static GameObject Instantiate(GameObject original,Vector3 position,Quaternion rotation){
			GameObject copy=new GameObject(original.name){tag=original.tag,active=original.active};
			copy.transform.position=position;
			foreach(Component c in original.components){
				copy.components.Add(c.CopyTo(copy));
			}
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag="Untagged";
		public bool active=true;
		public Transform transform;
		internal List<Component> components=new();

		// A new object goes into the level; the start takes a prefab out of Player.objects.
		public GameObject(string name){
			this.name=name;
			transform=new Transform{gameObject=this};
			Player.objects.Add(this);
		}

		internal bool activeInHierarchy=>active&&(transform.parent==null||transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T:Component,new(){
			T c=new T{gameObject=this};
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()=>components.OfType<T>().FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag(string tag)=>Player.objects.Where(o=>o.tag==tag&&o.activeInHierarchy).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public bool enabled=true;
		public Transform transform=>gameObject.transform;

		public T GetComponent<T>()=>gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject owner){
			Component c=(Component)MemberwiseClone();
			c.gameObject=owner;
			return c;
		}
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition,localScale=Vector3.one;

		/// <summary>
		/// Adds parent positions only, whereas Unity also applies the parents' rotation and scale.
		/// </summary>
		public Vector3 position{
			get=>parent==null?localPosition:parent.position+localPosition;
			set=>localPosition=parent==null?value:value-parent.position;
		}

		public Transform Find(string name)=>Player.objects.FirstOrDefault(o=>o.transform.parent==this&&o.name==name)?.transform;
	}

	public class Renderer : Component {}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color=new Color(1,1,1,1);
	}

	public class Sprite : Object {}

	public class AudioClip : Object {}

	public class AudioSource : Component {
		public AudioClip clip;
		public float minDistance;

		/// <summary>
		/// Prints the clip name instead of playing it.
		/// </summary>
		public void Play(){
			Console.WriteLine("sound: "+clip.name);
		}
	}

	public class TextMesh : Component {
		public string text;
	}

	public class ParticleSystem : Component {
		float rate;
		public EmissionModule emission=>new EmissionModule{system=this};

		public struct EmissionModule {
			internal ParticleSystem system;
			public float rateOverTime{get=>system.rate;set=>system.rate=value;}
		}
	}

	public class Rigidbody2D : Component {}

	public class SpringJoint2D : Component {
		public Rigidbody2D connectedBody;
	}

	public class Collider2D : Component {}

	public class BoxCollider2D : Collider2D {
		public Vector3 size=Vector3.one;
	}

	public static class Physics2D {
		/// <summary>
		/// Only box colliders are tested, unrotated and unscaled, unlike Unity, which tests every
		/// collider shape.
		/// </summary>
		public static Collider2D[] OverlapPointAll(Vector3 point)=>Player.All<BoxCollider2D>().Where(c=>c.enabled
			&&Math.Abs(point.x-c.transform.position.x)<=c.size.x/2&&Math.Abs(point.y-c.transform.position.y)<=c.size.y/2).ToArray();
	}

	public class Camera : Component {
		/// <summary>
		/// The first camera in the level, whereas Unity picks an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main=>Player.All<Camera>().FirstOrDefault();

		/// <summary>
		/// Adds the screen position to the camera position, whereas Unity projects it through the
		/// camera's view.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)=>transform.position+position;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds){
			this.seconds=seconds;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken,started;

		internal void Send(string message)=>GetType().GetMethod(message,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)?.Invoke(this,null);

		public void StartCoroutine(IEnumerator routine)=>Player.Resume(routine);

		public void Invoke(string methodName,float time)=>InvokeRepeating(methodName,time,0);

		public void InvokeRepeating(string methodName,float time,float repeatRate)=>Player.invokes.Add((this,methodName,Player.now+time,repeatRate));

		public void CancelInvoke(string methodName)=>Player.invokes.RemoveAll(i=>i.owner==this&&i.method==methodName);
	}

	// The Unity player's part: the start registers its level builders, moves the mouse and runs frames.
	public static class Player {
		public static Action[] levels;
		public static List<GameObject> objects=new();
		internal static double now;
		static int frame;
		internal static List<(MonoBehaviour owner,string method,double at,float rate)> invokes=new();
		static List<(IEnumerator routine,double at,int frame)> routines=new();

		internal static List<T> All<T>()=>objects.Where(o=>o.activeInHierarchy).SelectMany(o=>o.components.OfType<T>()).ToList();

		internal static void Resume(IEnumerator routine){
			if(routine.MoveNext()){
				routines.Add((routine,now+((routine.Current as WaitForSeconds)?.seconds??0),frame));
			}
		}

		public static void Mouse(Vector3 position,bool held){
			Input.mousePosition=position;
			Input.down=held&&!Input.held;
			Input.held=held;
		}

		// One frame of the given real seconds; a level asked for is built at its end.
		public static void Frame(float seconds){
			Time.deltaTime=seconds*Time.timeScale;
			now+=Time.deltaTime;
			frame++;
			if(Input.down){
				Collider2D hit=Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition)).OrderBy(c=>c.transform.position.z).FirstOrDefault();
				hit?.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b=>b.Send("OnMouseDown"));
			}
			// Awake is sent at the next frame, whereas Unity sends it as soon as an active object
			// gets the component.
			foreach(MonoBehaviour b in All<MonoBehaviour>().Where(b=>!b.awoken)){
				b.awoken=true;
				b.Send("Awake");
			}
			foreach(MonoBehaviour b in All<MonoBehaviour>().Where(b=>!b.started)){
				b.started=true;
				b.Send("Start");
			}
			foreach(MonoBehaviour b in All<MonoBehaviour>()){
				// enabled is not checked, so a disabled behaviour still gets Update, unlike in
				// Unity.
				if(b.started&&b.gameObject.activeInHierarchy){b.Send("Update");}
			}
			foreach(var i in invokes.Where(i=>i.at<=now).ToList()){
				if(invokes.Remove(i)){
					if(i.rate>0){invokes.Add((i.owner,i.method,i.at+i.rate,i.rate));}
					i.owner.Send(i.method);
				}
			}
			foreach(var r in routines.Where(r=>r.frame<frame&&r.at<=now).ToList()){
				routines.Remove(r);
				Resume(r.routine);
			}
			foreach(SpringJoint2D j in All<SpringJoint2D>().Where(j=>j.connectedBody!=null)){
				j.connectedBody.transform.position=j.transform.position;
			}
			Input.down=false;
			if(Application.next>=0){
				objects.Clear();
				invokes.Clear();
				routines.Clear();
				Application.loadedLevel=Application.next;
				Application.next=-1;
				levels[Application.loadedLevel]();
			}
		}

		public static void Look(){
			Vector3 cam=Camera.main.transform.position;
			Console.WriteLine($"level {Application.loadedLevel}, camera at {cam.x:0.##} {cam.y:0.##}");
			foreach(SpriteRenderer r in All<SpriteRenderer>().Where(r=>r.enabled&&r.sprite!=null)){
				Vector3 p=r.transform.position;
				Console.WriteLine($"{r.gameObject.name} at {p.x:0.##} {p.y:0.##}: {r.sprite.name}"+(r.color.a<1?$", alpha {r.color.a:0.##}":""));
			}
			foreach(TextMesh t in All<TextMesh>()){
				Console.WriteLine($"{t.gameObject.name}: {t.text}");
			}
			foreach(ParticleSystem s in All<ParticleSystem>().Where(s=>s.emission.rateOverTime>0)){
				Console.WriteLine($"{s.gameObject.name}: emitting");
			}
		}

		// Sets a field, a [SerializeField] private one too, as Unity's scene files do.
		public static void Set(object target,string field,object value){
			target.GetType().GetField(field,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic).SetValue(target,value);
		}
	}
}
