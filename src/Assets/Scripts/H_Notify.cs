using UnityEngine;
using UnityEngine.UI;


public class H_Notify : MonoBehaviour {

public static H_Notify singletone;

public Image[] Notify;
	public Image[] NotifyIcon;
public AudioClip NotifySound;
	static public float[] HideNotify=new float[9];
		public bool isAch;
		
		public Sprite Piastr_Icon;
		[SerializeField] Sprite xp_icon_pc;
		[SerializeField] Sprite xp_icon_mobile;
		public Sprite XP_Icon
		{
			get {
#if UNITY_ANDROID || UNITY_IOS
				return xp_icon_mobile;
#endif
				return xp_icon_pc;
			}
		}
		
public Sprite No_targ;
public Sprite No_rain;
public Sprite Debuf_reload;
public Sprite Overload;
public Sprite Escape;
public Sprite Fire;
public Sprite Slower;
public Sprite Freez;
public Sprite Poisoned;
public Sprite Blinded;
	
	
	
		static public void AddNotify (Sprite view, float HideTime, bool ReplaceSame, string text="", bool RotIcon=false, bool ColorRed=false, bool ColorGreen=false, int overrideSlot=-1, bool isAch=false)
		{
			

			int replace=overrideSlot;
			
			singletone.isAch=isAch;
			
			if (overrideSlot==-1 && ReplaceSame) {
								for (int i=0;i<singletone.Notify.Length;i++) {
										if (singletone.NotifyIcon[i].sprite==view) {
												if (singletone.Notify[i].rectTransform.anchoredPosition.y<40) replace=i;
										}
								}
						}
						
						
						Color textCol=new Color32(255,192,79,240);
						if (ColorRed) textCol=(Color.red*2+Color.yellow)*0.333f;
						else if (ColorGreen) textCol=(Color.green*2+Color.yellow)*0.333f;
						
						if (overrideSlot!=-1) {
								Vector3 opos=singletone.Notify[overrideSlot].rectTransform.anchoredPosition;
								opos.y=46;
								singletone.Notify[overrideSlot].rectTransform.anchoredPosition=opos;
								HideNotify[overrideSlot]=HideTime;
								
								singletone.Notify[overrideSlot].transform.GetChild(4).GetComponent<Text>().text=H_Localization.GetTextLang(text, text);
								singletone.Notify[overrideSlot].transform.GetChild(4).GetComponent<Text>().color=textCol;
				
								singletone.NotifyIcon[overrideSlot].sprite=view;
								if (RotIcon) singletone.NotifyIcon[overrideSlot].transform.localRotation=Quaternion.Euler(0,0,270); else singletone.NotifyIcon[overrideSlot].transform.localRotation=Quaternion.Euler(0,0,0);
								if (singletone.NotifySound!=null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
						} else
						if (replace!=-1) {
								HideNotify[replace]=HideTime;
								
								singletone.Notify[replace].transform.GetChild(4).GetComponent<Text>().text=H_Localization.GetTextLang(text, text);
								singletone.Notify[replace].transform.GetChild(4).GetComponent<Text>().color=textCol;
								
								if (singletone.NotifySound!=null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
						} else
						for (int i=0;i<singletone.Notify.Length;i++) if (singletone.Notify[i].rectTransform.anchoredPosition.y>40 && singletone.NotifyIcon[i].sprite==null) {
				
								HideNotify[i]=HideTime;
								singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().text=H_Localization.GetTextLang(text, text);
								singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().color=textCol;
				
								singletone.NotifyIcon[i].sprite=view;
								if (RotIcon) singletone.NotifyIcon[i].transform.localRotation=Quaternion.Euler(0,0,270); else singletone.NotifyIcon[i].transform.localRotation=Quaternion.Euler(0,0,0);
								if (singletone.NotifySound!=null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
								break;
						}
		}
		
static public Vector3 wasPosition;

// Use this for initialization
	void Start () {
        singletone = this;
		for (int i=0;i<Notify.Length;i++) {
				HideNotify[i]=0;
				Vector3 op=Notify[i].rectTransform.anchoredPosition;
				op.y=46;
				wasPosition=op;
				Notify[i].rectTransform.anchoredPosition=op;
				NotifyIcon[i].sprite=null;
		}

	}
	
	// Update is called once per frame
	void Update () {
				for (int i=0;i<Notify.Length;i++) {
						if (HideNotify [i] > 0) {
								HideNotify [i] -= Time.deltaTime;
								Vector3 opos=Notify[i].rectTransform.anchoredPosition;
								H_math.Flow(ref opos.y, -41, 1);
								Notify[i].rectTransform.anchoredPosition=opos;

						}
						else
				if (singletone.NotifyIcon[i].sprite!=null) {
										Vector3 opos=Notify[i].rectTransform.anchoredPosition;
										float normalPos=46;
										H_math.Flow(ref opos.y, normalPos+1, 1);
										if (opos.y>normalPos) singletone.NotifyIcon[i].sprite = null;
										Notify[i].rectTransform.anchoredPosition=opos;
								}
				}
	}
}
