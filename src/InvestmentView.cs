using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using CalviNor;

/// <summary>
/// The investment screen: a cell per building, and the planet reset, offered once the highest
/// building reaches GameSetting.EffectiveResetGameLevel.
/// </summary>
public class InvestmentView : MonoBehaviour
{
    [SerializeField]
    private List<InvestmentCell> cellList;
    [SerializeField]
    private GameObject resetPlanetButton;

    public bool CanResetPlanet
    {
        get { return GameSave.HighestInvestmentLevel >= GameSetting.EffectiveResetGameLevel; }
    }

    void Start()
    {
        for (int i = 0; i < cellList.Count; i++)
        {
            cellList[i].SetRowNumber(i);
        }
    }

    void OnEnable()
    {
        RefreshAllTableView();
        UpdateCellInformations();

        Timer.Instance.UpdateFunction += UpdateCellInformations;
        ActionController.Instance.InvestmentBought += RefreshCell;
        Localization.localizeUpdate += RefreshAllTableView;
    }

    void OnDisable()
    {
        Timer.Instance.UpdateFunction -= UpdateCellInformations;
        ActionController.Instance.InvestmentBought -= RefreshCell;
        Localization.localizeUpdate -= RefreshAllTableView;
    }

    public void RefreshCell(int id)
    {
        cellList[id - 1].RefreshInformations();
        UpdateCellInformations();
    }

    public void RefreshAllTableView()
    {
        for (int i = 0; i < cellList.Count; i++)
            cellList[i].RefreshInformations();
    }

    public void UpdateCellInformations()
    {
        for (int i = 0; i < cellList.Count; i++)
            cellList[i].UpdateInformations();
        resetPlanetButton.SetActive(CanResetPlanet);
    }

    #region Reset Planet
    /// <summary>
    /// The reset button asks before it resets.
    /// </summary>
    public void OnClickResetPlanet()
    {
        PopupParams popupParams = PopupManager.Instance.MessageParams("txt_reset_planet", "txt_reset_planet_desc");
        popupParams.confirmText = "txt_reset_planet";
        popupParams.simpleConfirmAction = ResetPlanet;
        popupParams.dismissText = "txt_cancel";
        PopupManager.Instance.showPopup(popupParams);
    }

    /// <summary>
    /// Ends the run (GameSave.ResetSave keeps the people, counts the reset) and loads the game
    /// again, which then takes the reset path (reset tutorial, no cash).
    /// </summary>
    public void ResetPlanet()
    {
        GameSave.ResetSave();
        TaskController.ResetTaskRecord();
        GameSave.IsResetGame = true;
        PlayerPrefs.Save();
        Debug.Log("InvestmentView: Planet reset " + GameSave.GameResetNumber);
        SceneManager.LoadScene("InGame");
    }
    #endregion
}
