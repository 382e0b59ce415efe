/*
 * Base for ending sequences: it stores the GameOverController and activates the ending's
 * GameObject. Subclasses then start their own coroutines.
 */
using UnityEngine;

public class EndingBase : MonoBehaviour
{
    public string scriptKey;
    public string[] script;
    protected GameOverController controller;
    
    public virtual void startAnimation(GameOverController controller)
    {
        this.controller = controller;
        gameObject.SetActive(true);
    }
}
