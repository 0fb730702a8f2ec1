/*
 * Keeps a list of upgrade cells, set in the inspector, showing current data. Awake loads a sprite
 * holder from Resources, builds its sprite dictionary and publishes this view as the static
 * Instance, so BaseUpgradeImages is ready before Start numbers each cell by its list index. While
 * enabled, the view refreshes every cell, updates them on each timer tick, refreshes one cell when
 * a miner or offline container is bought, and refreshes all on localization change.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CalviNor;

public class BaseUpgradeView : MonoBehaviour {
    [SerializeField]
    private List<UpgradeCell> cellList;

    private SpriteReference baseUpgradeImages;
    public static BaseUpgradeView Instance;

    public SpriteReference BaseUpgradeImages { get { return baseUpgradeImages; } }

    private void Awake ()
    {
        Instance = this;
        baseUpgradeImages = Resources.Load<GameObject>("TableViewImages/BaseUpgradeViewImages").GetComponent<SpriteReference>();
        baseUpgradeImages.GenerateSpriteDictionary();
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
        UpdateCellInformations();
        RefreshAllTableView();
        
        // Every handler added here is removed in OnDisable, so repeated enable cycles don't stack
        // subscriptions.
        Timer.Instance.UpdateFunction += UpdateCellInformations;

        ActionController.Instance.MinerBought += RefreshBaseCell;
        ActionController.Instance.OfflineContainerBought += RefreshRecorderCell;

        Localization.localizeUpdate += RefreshAllTableView;
    }

    void OnDisable()
    {
        Timer.Instance.UpdateFunction -= UpdateCellInformations;

        ActionController.Instance.MinerBought -= RefreshBaseCell;
        ActionController.Instance.OfflineContainerBought -= RefreshRecorderCell;

        Localization.localizeUpdate -= RefreshAllTableView;
    }

    public void RefreshBaseCell(int i)
    {
        // The argument is ignored; index 0 is always refreshed, so the base cell must be first in
        // cellList.
        RefreshTableView(0);
        UpdateCellInformations();
    }

    public void RefreshRecorderCell(int i)
    {
        // Likewise fixed to index 1, the recorder cell's slot.
        RefreshTableView(1);
        UpdateCellInformations();
    }

    public void RefreshTableView(int id)
    {
        cellList[id].RefreshInformations();
    }

    public void RefreshAllTableView()
    {
        for (int i = 0; i < cellList.Count; i++)
            cellList[i].RefreshInformations();
    }

    public void UpdateCellInformations()
    {
        for (int i = 0; i < cellList.Count; i++)
        {
            cellList[i].UpdateInformations();
        }
    }
}
