/*
 * Lays out a localized word as one transform per letter. Each letter is turned by LettersAngleMul
 * times its index, and its glyphs are pushed out by CentreOffset, so the letters fan along an arc
 * around this object, which is itself turned by wholeWordRot. Every letter needs two TextMesh
 * children; the second, shifted by BoldOffset, repeats the first's character.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MapText : MonoBehaviour
{
    public string LocaCode;
    public Transform[] Letters;
    public float CentreOffset;
    public float LettersAngleMul;
    public float wholeWordRot;
    public float CharSize = 0.016f;
    public float BoldOffset;

    /// <summary>
    /// With ExecuteInEditMode this also runs in the editor, so the layout is applied there too.
    /// </summary>
    void Start()
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, wholeWordRot);
        for (int i = 0; i < Letters.Length; i++)
        {
            Letters[i].localPosition = new Vector3(0, 0, 0);
            Letters[i].localRotation = Quaternion.Euler(0f, 0f, LettersAngleMul * i);

            TextMesh txt1 = Letters[i].GetChild(0).GetComponent<TextMesh>();
            TextMesh txt2 = Letters[i].GetChild(1).GetComponent<TextMesh>();

            float f1 = CharSize;

            txt1.characterSize = f1;
            txt2.characterSize = f1;
            Letters[i].GetChild(1).localPosition = new Vector3(BoldOffset, CentreOffset, 0);
            Letters[i].GetChild(0).localPosition = new Vector3(0, CentreOffset, 0);
        }
    }
    void OnEnable()
    {
        string GL1 = H_Localization.GetTextLang(LocaCode, string.Empty);
        transform.localRotation = Quaternion.Euler(0f, 0f, wholeWordRot);
        for (int i = 0; i < Letters.Length; i++)
        {
            // Letters past the text length are hidden, and characters beyond Letters.Length are
            // dropped.
            if (i < GL1.Length)
            {
                Letters[i].gameObject.SetActive(true);
                TextMesh txt1 = Letters[i].GetChild(0).GetComponent<TextMesh>();
                string GL2 = GL1[i].ToString();
                Letters[i].GetChild(1).GetComponent<TextMesh>().text = GL2;
                txt1.text = GL2;
            }
            else
            {
                Letters[i].gameObject.SetActive(false);
            }
        }
    }
}
