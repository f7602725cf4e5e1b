using System;
using System.Collections.Generic;

/// <summary>
/// One instance of each model, made on first use.
/// </summary>
public static partial class ModelManager
{
    private static Dictionary<Type, Model> mModels = new Dictionary<Type, Model>();

    public static T GetModel<T>() where T : Model, new()
    {
        Model model;
        if (!mModels.TryGetValue(typeof(T), out model))
        {
            model = new T();
            mModels[typeof(T)] = model;
        }
        return (T)model;
    }

    /// <summary>
    /// Destroys and drops every model; the next GetModel makes a new one.
    /// </summary>
    public static void Clear()
    {
        List<Model> models = new List<Model>(mModels.Values);
        mModels.Clear();
        foreach (Model model in models)
        {
            model.Destroy();
        }
    }
}
