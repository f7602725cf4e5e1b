using UnityEngine;

/// <summary>
/// The root of the "DragonSmelt" module: the smelt screen (DragonSmeltController) with its five
/// material slots under "Materials" and its help panel "Explain", closed until asked for. When a
/// smelt succeeds the screen's slots are cleared.
/// </summary>
public class DragonSmeltModule : Controller
{
    private const int SLOT_COUNT = 5;

    private DragonSmeltController mSmelt;
    private DragonModel mDragonModel;

    private void Awake()
    {
        GameObject explain = transform.Find("Explain").gameObject;
        explain.SetActive(false);
        explain.AddComponent<DragonSmeltExplainController>();
        for (int i = 1; i <= SLOT_COUNT; i++)
        {
            transform.Find("Materials/Material" + i).gameObject.AddComponent<DragonMaterial>();
        }
        mSmelt = gameObject.AddComponent<DragonSmeltController>();
    }

    protected override void Start()
    {
        mDragonModel = ModelManager.GetModel<DragonModel>();
        mDragonModel.AddObserver("StartSmeltSucceed", OnStartSmeltSucceed);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mDragonModel != null)
        {
            mDragonModel.RemoveObserver("StartSmeltSucceed", OnStartSmeltSucceed);
            mDragonModel = null;
        }
        base.OnDestroy();
    }

    private void OnStartSmeltSucceed(object data)
    {
        mSmelt.OnStartSmeltResult();
    }
}
