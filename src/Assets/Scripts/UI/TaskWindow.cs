/*
 * Shows a localized task text in a UI panel and, when given a target UI element, moves the panel
 * each LateUpdate to sit beside one corner of that element. SetNewPosition stores the target,
 * LateUpdate calls UpdatePosition only while hasTarget is set, and OnDisable clears the target.
 * SetCurrentTask remembers the last key and arguments so OnLanguageChanged can rebuild the text,
 * and an empty key hides the panel instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskWindow : MonoBehaviour
{
	[SerializeField]
	private Text task_text;
	[SerializeField]
	private RectTransform canvasRectTransform;
	[SerializeField]
	private RectTransform localRT;
	[SerializeField]
	private RectTransform border;

    private GameObject targetObject;
    private RectTransform targetRT;
    private PositionAnchor targetAnchor;
    private Quaternion localRotation;
    private bool hasTarget = false;

    private string last_task_string;
    private string[] last_task_args;
	
	void Start()
	{
	}

	void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

	void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
        // Because the target is cleared here, a re-enabled panel stays where it is until
        // SetNewPosition is called again.
        targetObject = null;
        targetRT = null;
        hasTarget = false;
    }

    void LateUpdate()
    {
        if (hasTarget)
            UpdatePosition();
    }

    #region Size
    private float panelWidthInTown = 224.9f;
    private float borderWidthInTown = 904.8f;
    private float panelWidthInTheSea = 163;
    private float borderWidthInTheSea = 655;
    public void SetSizeInTheSea()
    {
        localRT.sizeDelta = new Vector2(panelWidthInTheSea, localRT.sizeDelta.y);
        border.sizeDelta = new Vector2(borderWidthInTheSea, border.sizeDelta.y);
    }
    public void SetSizeInTown()
    {
        localRT.sizeDelta = new Vector2(panelWidthInTown, localRT.sizeDelta.y);
        border.sizeDelta = new Vector2(borderWidthInTown, border.sizeDelta.y);
    }
    #endregion
    #region Corner tweak
    /// <summary>
    /// Reused buffer for GetWorldCorners, which fills it bottom-left, top-left, top-right,
    /// bottom-right. UpdatePosition indexes it by casting PositionAnchor to int, so the enum order
    /// must match that corner order.
    /// </summary>
    Vector3[] targetCorners = new Vector3[4];

    /// <summary>
    /// Turns a point measured from the canvas center into 0..1 anchor coordinates; for example, on
    /// an 800x600 canvas the point (-200, 150) becomes (200/800, 450/600) = (0.25, 0.75).
    /// </summary>
    private Vector2 GetAnchorPositionOnCanvas(Vector3 target)
    {
        Rect tr = canvasRectTransform.rect;
        Vector2 anchorOnCanvas = new Vector2(target.x + tr.width / 2, target.y + tr.height / 2);
        Vector2 anchor = new Vector2(anchorOnCanvas.x / tr.width, anchorOnCanvas.y / tr.height);
        return anchor;
    }
    #endregion
    public void SetDefaultPosition()
    {
    }
    public void SetNewPosition(GameObject objectUI, PositionAnchor corner = PositionAnchor.LeftBottomCorner)
    {
        targetObject = objectUI;
        targetAnchor = corner;
        hasTarget = false;
        if (targetObject != null)
        {
            targetRT = objectUI.GetComponent<RectTransform>();
            if (targetRT != null)
            {
                hasTarget = true;
            }
            else
            {
                Debug.LogError("object dont has RectTransform");
            }
        }
    }

    private void UpdatePosition()
    {
        // The target's rotation is zeroed only while its corners are read, so they come from the
        // unrotated rectangle, and it is then restored.
        localRotation = targetRT.rotation;
        targetRT.rotation = Quaternion.identity;
        targetRT.GetWorldCorners(targetCorners);
        Vector2 anchor = GetAnchorPositionOnCanvas(targetCorners[(int)targetAnchor]);
        targetRT.rotation = localRotation;
        localRT.anchorMin = anchor;
        localRT.anchorMax = anchor;
        // The pivot goes to the panel's corner opposite the chosen one and the offset pushes 10
        // units outward, so the panel sits diagonally outside the target; for LeftBottomCorner,
        // pivot (1,1) with offset (-10,-10) puts it below and to the left.
        switch (targetAnchor)
        {
            case PositionAnchor.LeftBottomCorner:
                localRT.pivot = Vector2.one;
                localRT.anchoredPosition = new Vector2(-10, -10);
                break;
            case PositionAnchor.LeftTopCorner:
                localRT.pivot = Vector2.right;
                localRT.anchoredPosition = new Vector2(-10, 10);
                break;
            case PositionAnchor.RightTopCorner:
                localRT.pivot = Vector2.zero;
                localRT.anchoredPosition = new Vector2(10, 10);
                break;
            case PositionAnchor.RightBottomCorner:
                localRT.pivot = Vector2.up;
                localRT.anchoredPosition = new Vector2(10, -10);
                break;
        }
    }

    public string GetFormattedString(string task, params string[] args)
    {
        string t = H_Localization.GetTextLang(task, string.Empty);
        // '#' becomes a line break and "@{...}@" becomes a rich-text color span; args then fill
        // {0}-style placeholders, so any other literal brace in the text makes string.Format
        // throw.
        t = t.Replace('#', '\n');
        t = t.Replace("@{", "<color=#EA8E3BFF>");
        t = t.Replace("}@", "</color>");
        if (args != null)
            t = string.Format(t, args);
        return t;
    }
	
	public void SetCurrentTask(string task = null, params string[] args)
    {
        // Stored even when the key is empty, so OnLanguageChanged replays exactly the last call.
        last_task_string = task;
        last_task_args = args;
        if (string.IsNullOrEmpty(task))
        {
            gameObject.SetActive(false);
            return;
        }
        task_text.text = GetFormattedString(task, args);
        gameObject.SetActive(true);
	}

    public void OnLanguageChanged()
    {
        if (gameObject.GetActive())
        {
            // Repeats the last task so its text is looked up again in the new language.
            SetCurrentTask(last_task_string,last_task_args);
        }
    }
}
