/*
 * Clicks the Button on the same object when Escape or the gamepad button mapped at settings index
 * 0 is pressed this frame, unless an object in CheckItOver is active or the button isn't
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Escape_key : MonoBehaviour {
   public GameObject[] CheckItOver;
   private Button it;

   private void Awake() {
      it = GetComponent<Button>();
   }

   void Update() {
      if (Input.GetKeyDown(KeyCode.Escape) || 
         H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[0]]) {

         bool IsEscape = true;

         if (CheckItOver.Length > 0) {
            // One active blocker cancels the press, and an empty array never blocks.
            for (int i = 0; i < CheckItOver.Length; i++) if (CheckItOver[i].activeSelf == true) {
                  IsEscape = false;
                  break;
               }
         }

         if (IsEscape && it.interactable) {
            it.onClick.Invoke();
         }
      }

   }
}
