/*
 * Fires the attached WeaponLauncher every frame while a firing flag is set, driven either by press
 * and hold of a UI button in tilt mode or by a toggled button colour plus the "FireButton" input
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinousFiring : MonoBehaviour
{
    private WeaponLauncher launcher;
    private bool firing;
    public Button firebutton;
    bool fireOn;
    PlanePilot player;
    Color green;
    Color red;
    // Start is called before the first frame update
    void Start()
    {
        fireOn = false;
        firing = false;
        launcher = GetComponent<WeaponLauncher>();
        green = new Color(0, 1, 0, .5f);
        red = new Color(1, 0, 0, .5f);
        player = (PlanePilot)FindObjectOfType(typeof(PlanePilot));

    }
    public void StartFire()
    {
        if (player.usetilt)
        {
            firing = true;
        }
    }
    public void ReleaseFire()
    {
        if (player.usetilt)
        {
            firing = false;
        }
        else
        {
            // Outside tilt mode each release flips the mode; green means the button input below
            // may fire, red means it is ignored.
            fireOn = !fireOn;
            if (fireOn)
            {
                firebutton.image.color = green;
            }
            else
            {
                firebutton.image.color = red;
            }
        }


    }
    // Update is called once per frame
    void Update()
    {
        // fireOn only changes outside tilt mode, so this input path is used only there.
        if (fireOn)
        {
            if (CFInput.GetButtonDown("FireButton"))
            {

                firing = true;
            }
            if (CFInput.GetButtonUp("FireButton"))
            {

                firing = false;
            }
        }
        if (firing)
        {
            // Called once per frame while held, so any rate limit must come from WeaponLauncher.
            launcher.Shoot();
        }
    }
}
