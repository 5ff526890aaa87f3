/*
 * Clicks the Button on the same object when Return, keypad Enter or the gamepad button mapped at
 * settings index 1 is pressed this frame, unless an object in CheckItOver is active or the button
 * isn't interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enter_key : MonoBehaviour {
   public GameObject[] CheckItOver;
   private Button it;

   private void Awake() {
      // The object needs a Button, because Update reads this cached reference on every press.
      it = GetComponent<Button>();
   }

   void Update() {
      if (Input.GetKeyDown(KeyCode.Return) ||
         Input.GetKeyDown(KeyCode.KeypadEnter) ||
         H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[1]]) {

         bool IsEnter = true;

         if (CheckItOver.Length > 0) {
            // One active blocker is enough to cancel the press, and an empty array never blocks.
            for (int i = 0; i < CheckItOver.Length; i++) if (CheckItOver[i].activeSelf == true) {
                  IsEnter = false;
                  break;
               }
         }

         if (IsEnter && it.interactable) {
            it.onClick.Invoke();
         }
      }

   }
}
