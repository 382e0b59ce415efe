/*
 * In debug builds only, creates a persistent console at startup that records every Unity log
 * message and draws, through IMGUI, an FPS readout, a scrolling log window with a command line,
 * and draggable reflection-based inspector windows. Update detects the open gesture and smooths
 * frame time, and OnGUI reads that state each frame. Commands typed into the console change the
 * shared currentTarget, which the info command passes to openObjectInspector to add an
 * InspectorWindow. Each InspectorWindow reaches back through the static instance to close itself
 * or open further windows.
 */
using System.Collections.Generic;
using UnityEngine;



#pragma warning disable 219



/// <summary>
/// Loads prototype console at runtime.
/// </summary>
public class DevConsole : MonoBehaviour
{

	/// <summary>
	/// Windows drawn each OnGUI pass, with their list index plus 5 (past the console's 4) as the IMGUI
	/// window ID; a window whose destroy flag is set, or whose target is destroyed, is dropped on the
	/// next pass.
	/// </summary>
	public List<InspectorWindow> inspectorWindows = new List<InspectorWindow>();


    /// <summary>
    /// Instance of console
    /// </summary>
    public static DevConsole instance;
    public KeyCode toggleKey = KeyCode.BackQuote;

    /// <summary>
    /// Runtime initialization
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void SelfInit()
    {
        // self-instiante, attached to empty object marked with "don't destroy"
        if (UnityEngine.Debug.isDebugBuild)
        {
            // The console lives on its own object that survives scene loads, so log history and
            // open windows persist across scenes.
            GameObject go = new GameObject("[DevConsole]");
            go.AddComponent<DevConsole>();
            DontDestroyOnLoad(go);
        }
    }

    /// <summary>
    /// Smoothed seconds per frame, updated in Update and read by the FPS label.
    /// </summary>
    private float deltaTime = 0.0f;
    private bool showFPS;
    private bool showConsole;
    private bool showInfo;
    private bool showLog;
    private float toggleGestureTimer;
    /// <summary>
    /// Holds true while the toggle input stays active, so a held gesture or key chord toggles only
    /// once per press.
    /// </summary>
    private bool toggleTriggering;



    /// <summary>
    /// Name of a control to focus on the next console draw; ConsoleWindow clears it after use.
    /// </summary>
    private string focusTarget;
    private Vector2 scrollPos;

    private List<ConsoleMessage> entries = new List<ConsoleMessage>();

    private Rect infoRect = new Rect(20, 20, Screen.width - 40, Screen.height - 40);
    private bool collapse;
    private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    private GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

    private const int margin = 20;





    /// <summary>
    /// Intstance controller
    /// </summary>
    private void OnEnable()
    {
        // A second copy removes only its own component and flips the existing console instead.
        if (instance)
        {
            Destroy(this);
            instance.toggle();
            return;
        }

        instance = this;

        Application.logMessageReceived += HandleLog;
		// Scale grows in whole steps with the short screen side: a 1080x1920 screen gives
		// ceil(1.08) = 2, while 720x1280 gives ceil(0.72) = 1.
		fpsScale = globalScale = Mathf.Ceil( Mathf.Min( Screen.width, Screen.height ) / 1000f );
    }

    private void OnDisable()
    {
        if (instance == this)
            instance = null;
        Application.logMessageReceived -= HandleLog;
    }


	/// <summary>
	/// Detect new log and triggers redraw
	/// </summary>
	/// <param name="message"></param>
	/// <param name="stackTrace"></param>
	/// <param name="type"></param>
	private void HandleLog(string message, string stackTrace, LogType type)
    {
        // Entries build up without limit until Clear is pressed; messages printed by the console
        // itself also arrive here.
        ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type);
        entries.Add(entry);
    }


    private void Update()
    {
        bool doToggle = false;
        if (Input.touchCount == 3)
        {
            float touchTime = 0;
            foreach (Touch touch in Input.touches)
            {
                touchTime += Time.deltaTime;
            }

            // Time adds up only while exactly three touches are down, and a toggle is requested
            // once it passes two seconds.
            toggleGestureTimer += Time.deltaTime;
            if (toggleGestureTimer > 2f)
                doToggle = true;
        }
        else
            toggleGestureTimer = 0;

        // keystroke instead
        if (Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.V))
            doToggle = true;

        // This edge check turns a held input into a single toggle. Toggling again needs a frame in
        // which the input is released.
        if (doToggle && !toggleTriggering)
        {
            toggleTriggering = true;
            toggle();
        }
        else if (!doToggle && toggleTriggering)
        {
            toggleTriggering = false;
        }

        // Exponential moving average with weight 0.1: from 0.016 s, a 0.026 s frame moves it to
        // 0.017 s, which steadies the FPS text.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    /// <summary>
    /// Opens/closes display of console.
    /// </summary>
    public void toggle()
    {
        showConsole = !showConsole;

        if (showConsole)
        {
            // Opening the console resets the command target to the console's own transform, clears
            // the input and asks for keyboard focus.
            currentTarget = transform;
            consoleInputText = string.Empty;
            focusTarget = "consoleInputText";
        }
    }

    /// <summary>
    /// Draws the console or the fps.
    /// </summary>
    private void OnGUI()
    {

		if (showFPS)
		{
			// The FPS label uses its own scale. The matrix is then reset to globalScale for
			// everything else.
			GUI.matrix = Matrix4x4.TRS ( Vector3.zero, Quaternion.identity, Vector3.one * fpsScale );
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			// At 0.02 s smoothed frame time this shows "20.0 ms (50 fps)".
			GUI.Label(new Rect(margin, margin, 100, 40), string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps));
		}


		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one * globalScale) ;
        if (showConsole)
        {
            // The window size is divided by the scale so the scaled window fills the screen: 1080
            // px at scale 2 gives 540 units, drawn back at 1080 px.
            Rect consoleWin = new Rect(0, 0, Screen.width/globalScale, Screen.height/globalScale);
            consoleWin = GUILayout.Window(4, consoleWin, ConsoleWindow, "Console");
        }


		for (int i=0; i<inspectorWindows.Count; i++)
		{
			if (inspectorWindows [i].destroy || inspectorWindows [i].target == null)
			{
				inspectorWindows.RemoveAt (i);
				// Step back after removal so the element moved into slot i is not skipped.
				i--;


			}
			else
				inspectorWindows[i].rect = GUILayout.Window(i + 5, inspectorWindows[i].rect, inspectorWindows[i].InfoWindow, inspectorWindows[i].target.name);

		}

	}


	private Object currentTarget;

	public class InspectorWindow
	{

		public bool destroy; 
		public Object target;
		public Rect rect;
		public Vector2 scroll;

		public void InfoWindow(int windowID)
		{
			// Drag
			GUI.DragWindow(new Rect(0, 0, rect.width - 20, 20));
			if (GUI.Button (new Rect (rect.width - 20, 0, 20, 20), "x"))
			{
				
				print ("x");
				DevConsole.instance.inspectorWindows.Remove (this);
				target = null;
				return;
			}


			scroll = GUILayout.BeginScrollView (scroll, false, true); 


			// Lists every public property. Each becomes one horizontal row, and exceptions from
			// getting, parsing or casting are caught per row.
			System.Reflection.PropertyInfo[] properties = target.GetType ().GetProperties ();
			foreach (var prop in properties)
			{
				object[] attrs = prop.GetCustomAttributes (true);
				GUILayout.BeginHorizontal ();
				try
				{


					// Properties with a private getter are shown greyed, as plain text.
					if (prop.GetGetMethod (true).IsPrivate)
					{
						GUI.color = Color.gray;
						GUILayout.Label (prop.Name + ": " + prop.GetValue (target, null));

					}
					else if (prop.GetSetMethod () == null || prop.GetSetMethod ().IsPrivate)
					{
						GUILayout.Label (prop.Name + ": " + prop.GetValue (target, null));
					}
					else
					{

						GUILayout.Label (prop.Name + ": ");
						// Writable properties get an editor chosen by exact type. A value is
						// written back only when the edited value differs from the current one, so
						// an untouched field causes no setter call.
						if (prop.PropertyType == typeof(bool))
						{
							bool isEnabled = (bool)prop.GetValue (target, null);
							bool newEnabled = GUILayout.Toggle ((bool)prop.GetValue (target, null), "");
							if (isEnabled != newEnabled)
								prop.SetValue (target, newEnabled, null);
						}
						else if (prop.PropertyType == typeof(Texture))
						{
							Texture currValue = (Texture)prop.GetValue (target, null);
							GUILayout.Label (currValue);
						}
						else if (prop.PropertyType == typeof(float))
						{
							float curValue = (float)prop.GetValue (target, null);
							// Text that does not parse throws, and the row then shows "!error!"
							// rather than an editor.
							float newValue = float.Parse (GUILayout.TextField (curValue.ToString ()));
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(int))
						{
							int curValue = (int)prop.GetValue (target, null);
							int newValue = int.Parse (GUILayout.TextField (curValue.ToString ()));
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(string))
						{
							string curValue = prop.GetValue (target, null).ToString ();
							string newValue = GUILayout.TextField (curValue.ToString ());
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(Vector2))
						{
							Vector2 curValue = (Vector2)prop.GetValue (target, null);
							Vector2 newValue = new Vector2 (
								                   float.Parse (GUILayout.TextField (curValue.x.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.y.ToString ()))
							                   );
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(Vector3))
						{
							Vector3 curValue = (Vector3)prop.GetValue (target, null);
							Vector3 newValue = new Vector3 (
								                   float.Parse (GUILayout.TextField (curValue.x.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.y.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.z.ToString ()))
							                   );
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(Vector4))
						{
							Vector4 curValue = (Vector4)prop.GetValue (target, null);
							Vector4 newValue = new Vector4 (
								                   float.Parse (GUILayout.TextField (curValue.x.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.y.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.z.ToString ())),
								                   float.Parse (GUILayout.TextField (curValue.w.ToString ()))
							                   );
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);
						}
						else if (prop.PropertyType == typeof(Color))
						{
							Color curValue = (Color)prop.GetValue (target, null);
							// The swatch glyph is tinted with the property's colour; the tint
							// lasts until GUI.color is reset at the end of the row.
							GUI.color = curValue;
							GUILayout.Label ("▣");
							Color newValue = new Color (
								                 float.Parse (GUILayout.TextField (curValue.r.ToString ())),
								                 float.Parse (GUILayout.TextField (curValue.g.ToString ())),
								                 float.Parse (GUILayout.TextField (curValue.b.ToString ())),
								                 float.Parse (GUILayout.TextField (curValue.a.ToString ()))
							                 );
							if (curValue != newValue)
								prop.SetValue (target, newValue, null);


						}
						else if (prop.PropertyType == typeof(UnityEngine.Object))
						{
							// Matches only properties declared exactly as UnityEngine.Object. The
							// button opens another inspector for the referenced object.
							Object curValue = (UnityEngine.Object)prop.GetValue (target, null);
							if (curValue == null)
							{
								GUILayout.Button ("null");
							}
							else if (GUILayout.Button (curValue.name))
							{
								DevConsole.instance.openObjectInspector (curValue);
							}
						}
						else if (prop.PropertyType.IsEnum)
						{
							GUILayout.Label ("enum");
						}
						else if (prop.PropertyType == typeof(System.Array))
						{
							GUILayout.Label ("array");
						}
						else if (prop.PropertyType == typeof(object))
						{
							GUILayout.Label (prop.GetValue (target, null).ToString ());
							if (GUILayout.Button ("select"))
							{
							}

						}
						else
						{
							GUILayout.Label (prop.GetValue (target, null).ToString ());

						}


					}




				}
				catch
				{
					// Reached on any exception in the row, including a null value being read
					// through ToString.
					GUILayout.Label (prop.Name + " !error!");
				}





				GUILayout.EndHorizontal ();
				// Resets the tint from the grey or colour cases so it does not spill into the next
				// row.
				GUI.color = Color.white;

			}

			GUILayout.EndScrollView ();

		}
	}

	private struct ConsoleMessage
    {
        public readonly string message;
        public readonly string stackTrace;
        public readonly LogType type;
        /// <summary>
        /// Starts as an empty list for every entry.
        /// </summary>
        public List<string> tags;

        public ConsoleMessage(string message, string stackTrace, LogType type)
        {
            this.message = message;
            this.stackTrace = stackTrace;
            this.type = type;
            tags = new List<string>();
        }
    }






	private float fpsScale = 1.0f;
	private float globalScale = 1.0f;
	private string consoleInputText = string.Empty;



	/// <summary>
	/// Logic and display for console window.
	/// </summary>
	/// <param name="windowID"></param>
	private void ConsoleWindow(int windowID)
    {




		scrollPos = GUILayout.BeginScrollView(scrollPos);
        for (int i = 0; i < entries.Count; i++)
        {
            ConsoleMessage entry = entries[i];

            // Combine identical messages on screen.
            if (collapse && i > 0)
            {
                // Only consecutive repeats are hidden: A, A, B, A shows as A, B, A.
                if (entry.message == entries[i - 1].message)
                {
                    continue;
                }
            }

            // Change color of the displayed message.
			switch (entry.type)
            {
                case LogType.Error:
                case LogType.Exception:
                    GUI.contentColor = Color.red;
                    break;
                case LogType.Warning:
                    GUI.contentColor = Color.yellow;
                    break;
                default:
                    GUI.contentColor = Color.white;
                    break;
            }

            GUILayout.Label(entry.message);
        }

        // Restores the default so the buttons and input below are not tinted by the last message.
        GUI.contentColor = Color.white;

        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button(clearLabel))
        {
            entries.Clear();

        }

        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
        GUILayout.EndHorizontal();

        GUILayout.Label(">" + ((currentTarget != null) ?  currentTarget.ToString() : string.Empty));


        GUILayout.BeginHorizontal();
        GUI.SetNextControlName("consoleInputText");
		consoleInputText = GUILayout.TextArea( consoleInputText);
		// Pressing Enter in the TextArea inserts a newline, so Enter submits just like the Send
		// button.
		if (GUILayout.Button("Send", GUILayout.Width(50)) || consoleInputText.Contains("\n")) // the text still isnt updated at this point, so we dont have to remove the \n yet
		{
			if (!string.IsNullOrWhiteSpace(consoleInputText))
			{

				consoleInputText = consoleInputText.Replace ("\n", string.Empty);

				// Splits on spaces while keeping a quoted run as one token, quotes included: find
				// "Main Camera" gives find and "Main Camera". Commands that take a name strip the
				// quotes themselves.
				System.Text.RegularExpressions.Regex theReg =new System.Text.RegularExpressions.Regex("(\".*?\"|[^ \"]+)+");
				System.Text.RegularExpressions.MatchCollection theMatches = theReg.Matches (consoleInputText);
				// The echo goes through the log, so it appears in the console's own history.
				print(">"+consoleInputText);

				// help
				if (theMatches[0].ToString() == "help")
				{
					print ("  help not ready");
				}



				// fps
				if (theMatches[0].ToString() == "fps")
				{
					// fps with no argument flips the readout, on and off set it, and scale takes
					// the next token as its multiplier (a missing or non-number one is ignored).
					if (theMatches.Count == 1)
						showFPS = !showFPS;
					else if (theMatches [1].ToString () == "on")
						showFPS = true;
					else if (theMatches [1].ToString () == "off")
						showFPS = false;
					else if (theMatches [1].ToString () == "scale" && theMatches.Count > 2 && float.TryParse(theMatches[2].ToString(), out float newFpsScale))
						fpsScale = newFpsScale;
				}

				if (theMatches[0].ToString() == "scale")
				{
					// Sets the scale for the console and inspectors, used from the next OnGUI; a missing,
					// non-number or non-positive scale is ignored.
					if (theMatches.Count > 1 && float.TryParse(theMatches[1].ToString(), out float newScale) && newScale > 0)
						globalScale = newScale;
				}


				if (theMatches [0].ToString () == "find")
					currentTarget = GameObject.Find (theMatches [1].ToString ().Replace ("\"", string.Empty));

				if (theMatches [0].ToString () == "component")
				{
					// Looks the component up by type name on the current object, or on the object
					// of the current component, and makes the result the new target.
					if (currentTarget is GameObject)
						currentTarget = (currentTarget as GameObject).GetComponent (theMatches [1].ToString ().Replace ("\"", string.Empty));
					else if (currentTarget is Component)
						currentTarget = (currentTarget as Component).GetComponent (theMatches [1].ToString ().Replace ("\"", string.Empty));
				}

				if (theMatches [0].ToString () == "info" && currentTarget)
				{
					openObjectInspector (currentTarget);
				}

				if (theMatches [0].ToString () == "send" && currentTarget && currentTarget is MonoBehaviour)
				{
					(currentTarget as MonoBehaviour).SendMessage (theMatches [1].ToString ().Replace ("\"", string.Empty));

				}



				// Clearing the input also removes the newline that triggered the send.
				consoleInputText = string.Empty;

			}
			else
				consoleInputText = string.Empty;






		}
		GUILayout.EndHorizontal();



        if (!string.IsNullOrEmpty(focusTarget))
        {
            // Applied after the input has been drawn, so the named text area exists when focus is
            // requested.
            GUI.FocusControl(focusTarget);
            focusTarget = string.Empty;
        }

    }



	
	public void openObjectInspector(UnityEngine.Object target)
	{
		// abort if target already opened
		foreach (var window in inspectorWindows)
		{
			// A target that already has a window is not opened twice.
			if (window.target == target)
				return;
		}

		// New windows are inset 20 px from each screen edge.
		inspectorWindows.Add (new InspectorWindow() { target = target, rect = new Rect(20, 20, Screen.width - 40, Screen.height - 40) }); 


	}


	/// <summary>
	/// Walks up the parent chain, adding each name in front: Arm under Body under Player gives
	/// "/Player/Body/Arm".
	/// </summary>
	public static string GetGameObjectPath(GameObject obj)
	{
		string path = "/" + obj.name;
		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			path = "/" + obj.name + path;
		}
		return path;
	}


}
