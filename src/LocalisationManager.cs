/*
 * Loads a CSV table of localised strings from streaming assets into one dictionary per language,
 * then writes the chosen language's strings into every registered text and element. The singleton
 * is built on first access to Instance, and its constructor runs Init, which parses the file and
 * collects every LocalisedText and LocalisedElement already loaded. Components also register in
 * OnEnable and OnValidate and unregister in OnDestroy, so the lists follow objects as they appear
 * and go. SwitchLanguage changes currentLang, rewrites every tracked text and calls update on
 * every element. Lookups fall back to the "en" column when a cell is empty.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manages the language localisation in all scenes.  Registers text elements on initialisation
/// and keeps abreast of scene changes, so that scene specific elements are registered/unregistered
/// as necessary.
/// </summary>
public class LocalisationManager
{
	private static LocalisationManager instance;
	/// <summary>
	/// Outer key is a language name from the header row; inner key is the string key from the first
	/// column of each later row.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> textTable = new Dictionary<string, Dictionary<string, string>>();
	private List<LocalisedText> textList = new List<LocalisedText>(); // list of all texts on the current screen that are flagged for localisation
	private List<LocalisedElement> elementList = new List<LocalisedElement>(); // list of all additional objects we want to localise on the current screen (e.g. scrollrect sections)
	private string localePath = string.Empty;
	/// <summary>
	/// The CSV must have a column headed "en", because lookups index the table with this value
	/// before any switch, and empty cells fall back to that column.
	/// </summary>
	private string currentLang = "en";

	private LocalisationManager() {
		this.textList = new List<LocalisedText>();
        this.elementList = new List<LocalisedElement>();
		this.textTable = new Dictionary<string, Dictionary<string, string>>();
		// The instance field is still null while this runs, so nothing reached from Init may go
		// through Instance, or it would build a second manager.
		Init();
	}

    /// <summary>
    /// Gets the singleton instance.
    /// </summary>
    public static LocalisationManager Instance {
		get {
			if(instance == null) {
				instance = new LocalisationManager();
			}
			return instance;
		}
	}
	
    /// <summary>
    /// Initialises the LocalisationManager singleton, looking for localised texts/elements in the 
    /// current scene. Can be called a second time to re-check the entire scene for newly-created
    /// localised texts/elements (e.g. after switching a section of a scroll rect), but only use this
    /// as a last resort, because it's a bit hefty!
    /// </summary>
	public void Init() {
        // Remember our path
        localePath = Application.streamingAssetsPath + "/Localisation";

		// Load the file
		FileInfo fi = new FileInfo(localePath + "/localisation.csv"); 
        // FileInfo.OpenText reads the file synchronously and throws if the file is missing, so a
        // missing table stops construction of the singleton.
        Load(fi);

        // Find all the LocalisedText objects in the scene
        LocalisedText[] uiTextList = Resources.FindObjectsOfTypeAll<LocalisedText>();

        // Add our texts to the list, but only if they're not already there!
        foreach (LocalisedText txt in uiTextList) {
            // The Contains checks keep each list free of duplicates when Init runs again or
            // components have already registered themselves.
            if (!this.textList.Contains(txt)) {
                this.textList.Add(txt);
            }
        }

        // Find all the LocalisedElement objects in the scene
        LocalisedElement[] elementArray = Resources.FindObjectsOfTypeAll<LocalisedElement>();

        // Add our elements to the list, but only if they're not already there!
        foreach (LocalisedElement element in elementArray) {
            if (!this.elementList.Contains(element)) {
                this.elementList.Add(element);
            }
        }
    }

    /// <summary>
    /// Splits a line up into the CVS elements, taking into account merged elements and quoted text.
    /// </summary>
    /// <param name="line">The raw line from the CSV file.</param>
    /// <returns>The line, split up into its constituent parts.</returns>
    public static string[] SplitCsvLine(string line) {
        // Each match is one field plus an optional trailing comma: an empty lookahead for
        // consecutive commas, a quoted field captured without its outer quotes (doubled quotes
        // kept), or an unquoted run up to the next comma. For `key,"a, b",,c` this gives ["key",
        // "a, b", "", "c"]. A trailing empty field is not matched, so `key,a,` gives only ["key",
        // "a"].
        return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }

	/// <summary>
	/// Load and parse the localisation table.  Tolerant of old file, which missed some languages.
	/// </summary>
	/// <param name="fi">The localisation file, for all possible languages.</param>
	/// <returns><c>true</c>, if file was loaded, <c>false</c> otherwise.</returns>
	private bool Load(FileInfo fi) {
		String line;
		int iLineNum = 0;
		StreamReader sr = fi.OpenText();
		List<String> langs = new List<string>();
		List<String> elements = new List<string>();

		// Clearing first means a second load replaces the table; otherwise the Add calls below
		// would throw on language names that already exist.
		textTable.Clear();

		using(sr) {
			do {
				// Read a line from the file
				line = sr.ReadLine();
				if(line != null) {
					// The line counter also counts skipped lines, so the header must be the very
					// first line of the file.
					++iLineNum;

					// Split it into the constituent elements
					String[] items = SplitCsvLine(line);

					// Add it to the table if it has more than one element
					if(items.Length > 1) {

						// The first line is all the language names
						if(iLineNum == 1) {
							// Column 0 of the header names the key column, so real languages start
							// at index 1.
							for(int i=0; i < items.Length; i++) {
								langs.Add(items[i]);
							}
						} else {
							// Every row is appended to one flat list, and the build loop below
							// reads it in steps of langs.Count. A row must not have more fields
							// than the header, or every later row would be read with the wrong
							// offset.
							foreach(string el in items) {
								elements.Add(el);
							}

							// Fill remaining languages in this line with empty strings
							for(int i = items.Length; i < langs.Count; i++) {
								elements.Add(string.Empty);
							}
						}
					}
				}
			} while (line!=null);
		
			// Close the reader
			sr.Close();

			// Add our languages to our string tables
			for(int iLangIndex = 1; iLangIndex < langs.Count; iLangIndex++) {
				Dictionary<string, string> table = new Dictionary<string,string>();
				int count = elements.Count;
				int langCount = langs.Count;
				// Each step of langCount lands on the key of the next row. For language column
				// iLangIndex the value sits iLangIndex entries after that key.
				for (int i=0; i < count; i += langCount) {
					// Add the entry, removing any double quotes (which seem to be introduced by the CSV handler)
					// and replace \n with newline, so we can control line lenghts on-the-fly!
					table.Add(elements[i], elements[i+iLangIndex].Replace("\"\"", "\"").Replace(@"\n", "\n"));
				}

                // Add the dictionary to the main table, keyed by language name
                this.textTable.Add(langs[iLangIndex], table);
            }
			// This is the only return, so any failure surfaces as an exception rather than as
			// false.
			return true;
		}
	}

	/// <summary>
	/// Sets the text element to the localised value
	/// </summary>
	/// <param name="uiText">User interface text.</param>
	public void SetText(LocalisedText uiText)
	{
		// Make sure we've got some sort of Text component
		if ((uiText==null) || (uiText.text==null)) {
			return;
		}

		// Set the text depending on the currently-selected language
		uiText.text.text = GetLocalisedString(uiText.textKey);
	}

	/// <summary>
	/// Gets the localisation string for a given table entry and language.  If language is
	/// not specified, uses current language.
	/// </summary>
	/// <returns>The string for a given key and language.</returns>
	/// <param name="key">Key.</param>
	/// <param name="language">Language.</param>
    public string GetLocalisedString(string key, string language = "")
    {
		// Error message
		string errorMsg = "ERROR";

		// Use global language if none specified in param
		if (language==string.Empty) {
			language = currentLang;
		}

		// We have an entry in the table?
		if (textTable[language].ContainsKey(key)) {
			// Get the value
			errorMsg = textTable[language][key];

			// If missing, update to English, if possible (as this is required to be a complete table)
			if (errorMsg == string.Empty) {
				// Every row is padded to all languages, so a key found in any language table also
				// exists in the English table.
				errorMsg = textTable["en"][key];
			}

			// If STILL missing, it's from the secret page, which isn't Anglicised
			if (errorMsg == string.Empty) {
				// A cell that is empty in both the chosen language and English shows as "MISSING "
				// plus the key.
				errorMsg = "MISSING " + key;
			}

		} else {
			errorMsg = "KEY_NOT_FOUND";
		}

		// Return the value
		return errorMsg;
	}

    /// <summary>
    /// Registers a localised text object for tracking!
    /// Will add the text to the list if not already present.
    /// </summary>
    /// <param name="text">The LocalisedText object to register for tracking.</param>
    public void RegisterText(LocalisedText text)
    {
        if (!this.textList.Contains(text))
        {
            this.textList.Add(text);
        }
    }

    /// <summary>
    /// Registers a localised element object for tracking!
    /// Will add the element to the list if not already present.
    /// </summary>
    /// <param name="element">The LocalisedElement object to register for tracking.</param>
    public void RegisterElement(LocalisedElement element)
    {
        if (!this.elementList.Contains(element))
        {
            this.elementList.Add(element);
        }
    }

    /// <summary>
    /// Switchs the language, and sets all texts to the appropriate value.
    /// </summary>
    /// <param name="langName">Language Name</param>
    public void SwitchLanguage(string langName)
	{
		// An unknown language name is ignored, and the current language and all texts stay
		// unchanged.
		if (textTable.ContainsKey(langName))
		{
			this.currentLang = langName;
			foreach (LocalisedText text in textList)
			{
				this.SetText(text);
			}

            // Elements are refreshed after the texts, each through its own override of update.
            foreach (LocalisedElement element in this.elementList) {
                element.update();
            }
        }
	}

	/// <summary>
	/// Gets the name of the current localisation language.
	/// </summary>
	/// <returns>The current language.</returns>
	public string getCurrentLanguage()
	{
		return this.currentLang;
	}

    /// <summary>
    /// Unregisters a previously-registered localised text.
    /// </summary>
    /// <param name="text">Localised text.</param>
    public void UnregisterText(LocalisedText text)
    {
        this.textList.Remove(text);
    }

    /// <summary>
    /// Unregisters a previously-registered localised element.
    /// </summary>
    /// <param name="element">Localised element.</param>
    public void UnregisterElement(LocalisedElement element)
    {
        this.elementList.Remove(element);
    }

    // Use this for deconstruction when loading a new scene
    public void Deconstruct() {
        // Only the static reference is dropped. The next access to Instance, including a
        // component's OnDestroy during a scene load, builds a new manager and reads the CSV again.
        instance = null;
    }
}

/// <summary>
/// Attach to any GameObject which has arbitrary elements (e.g. ContentSwitcher on a ScrollRect),
/// to automatically register/unregister with the LocalisationManager.
/// </summary>
public class LocalisedElement : MonoBehaviour
{
    #region MonoBehaviour Methods

    /// <summary>
    /// OnEnable and OnValidate both refresh, so an element is registered and redrawn whenever it
    /// becomes active or is edited in the inspector.
    /// </summary>
    protected void OnEnable() {
        // Refresh the registration
        this.refresh();
    }
	
	protected void OnValidate() {
        // Refresh the registration
        this.refresh();
    }

    protected virtual void refresh() {
        // Get the LocalisationManager to update us!
        LocalisationManager.Instance.RegisterElement(this);
        // Calling update right after registering shows the current language at once instead of
        // waiting for the next switch.
        this.update();
    }

    #endregion // MonoBehaviour Methods

    /// <summary>
    /// The base class draws nothing; subclasses put their language-dependent refresh here.
    /// </summary>
    public virtual void update() {
        // Do nothing because subclass will override this!
    }

    protected void OnDestroy() {
        // Unregister this element from the LocalisationManager
        LocalisationManager.Instance.UnregisterElement(this);
    }
}
