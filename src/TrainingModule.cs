using UnityEngine;

/// <summary>
/// The root of the "Training" module: the training hub (TrainingController), whose cells go in the
/// list content under its scroll view.
/// </summary>
public class TrainingModule : Controller
{
    private void Awake()
    {
        transform.Find("scrollView/ListContent").gameObject.AddComponent<UIListContent>();
        gameObject.AddComponent<TrainingController>();
    }
}
