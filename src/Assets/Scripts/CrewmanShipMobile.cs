/*
 * Crewman card for one rank in one state, both set in the Inspector. Awake wires the body and
 * action buttons to the static events BodyButtonClicked and ActionButtonClicked, which pass the
 * card itself, so one listener serves every card. The setters Count, ShowRank, CanUpgrade, CanHeal
 * and ActionButtonText switch on and fill the card's controls, and HideControls turns them off
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Карточка матроса одного ранга: на палубе, в лазарете, в таверне или для найма
public class CrewmanShipMobile : BaseMonoBehaviour
{
    /// <summary>
    /// Paru, Aboard and Canon are deck states and Wounded is the infirmary; ConfigTeamMobile gives
    /// goods only to these four.
    /// </summary>
    public enum States
    {
        Paru,
        Aboard,
        Canon,
        Wounded,
        InTavern,
        Hirable
    }

    #region Variables
    [SerializeField]
    private States state;
    [SerializeField]
    private int rank = 1;
    [SerializeField]
    private int xpPointsForUpgrade;
    [SerializeField]
    private Image bodyImage;
    [SerializeField]
    private Button bodyButton;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private GameObject rankObject;
    [SerializeField]
    private Button actionButton; // улучшить / вылечить / нанять / забрать
    [SerializeField]
    private Text actionButtonText;

    private bool canUpgrade;

    public static event Action<CrewmanShipMobile> ActionButtonClicked;
    public static event Action<CrewmanShipMobile> BodyButtonClicked;

    public States State
    {
        get
        {
            return state;
        }
    }

    public int Rank
    {
        get
        {
            return rank;
        }
    }

    public int XpPointsForUpgrade
    {
        get
        {
            return xpPointsForUpgrade;
        }
    }

    public Image BodyImage
    {
        get
        {
            return bodyImage;
        }
    }

    public int Count
    {
        set
        {
            // Setting a count also makes the counter visible again after HideControls.
            countText.gameObject.SetActive(true);
            countText.text = value.ToString();
        }
    }

    public bool ShowRank
    {
        set
        {
            rankObject.SetActive(value);
        }
    }

    public bool CanUpgrade
    {
        get
        {
            return canUpgrade;
        }
        set
        {
            canUpgrade = value;
            actionButton.gameObject.SetActive(value);
        }
    }

    public bool CanHeal
    {
        // Unlike CanUpgrade, this always shows the action button and only toggles whether it can
        // be clicked.
        set
        {
            actionButton.gameObject.SetActive(true);
            actionButton.interactable = value;
        }
    }

    public string ActionButtonText
    {
        set
        {
            actionButtonText.text = value;
        }
    }
    #endregion

    #region Private methods
    private void Awake()
    {
        // The null checks let a card be clicked before any listener has subscribed.
        actionButton.onClick.AddListener(() =>
        {
            if (ActionButtonClicked != null)
                ActionButtonClicked(this);
        });
        bodyButton.onClick.AddListener(() =>
        {
            if (BodyButtonClicked != null)
                BodyButtonClicked(this);
        });
    }
    #endregion

    #region Public methods
    // Пустая карточка как цель перетаскивания: только фигура
    public void HideControls()
    {
        countText.gameObject.SetActive(false);
        rankObject.SetActive(false);
        actionButton.gameObject.SetActive(false);
    }
    #endregion
}
