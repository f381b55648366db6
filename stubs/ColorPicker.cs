// Stand-in for the uCPf colour picker package: holds the picked colour and calls the handler
// that the scene wires when a user picks one. Nothing is drawn.
using UnityEngine;

namespace uCPf {

    public class ColorPicker : MonoBehaviour {
        public Color color;
        public System.Action onColorChange;

        public void Show (Color color) {
            this.color = color;
        }

        /// <summary>A user's drag to that colour.</summary>
        public void Pick (Color color) {
            this.color = color;
            onColorChange?.Invoke();
        }
    }
}
