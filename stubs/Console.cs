// Stand-in for the Consolation in-game log console: Toggle shows or hides it, printing which.
namespace Consolation {
    public class Console : UnityEngine.MonoBehaviour {
        public bool visible;

        public void Toggle () {
            visible = !visible;
            UnityEngine.Debug.Log (visible ? "console shown" : "console hidden");
        }
    }
}
