// Stand-ins for the standard-asset and asset-store components the scripts call, not those
// components: the first-person controller, the outline effect and the pause menu keep only the
// state the scripts set.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public bool cursorLocked, canJump;
        public void setCursorLock(bool value) => cursorLocked = value;
        public void setJumpability(bool value) => canJump = value;
    }
}

public class Outline : MonoBehaviour
{
    public Color OutlineColor;
    public void setColor(Color color) => OutlineColor = color;
}

// Turning the menu off hides the menu's object.
public class PauseMenu : MonoBehaviour
{
    public void MenuOff() => gameObject.SetActive(false);
}
