using System.Linq;
using Combu;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world.</summary>
public abstract class GameTest
{
    protected GameTest() { Engine.Reset(); }

    protected static string Text(string key) { return LocalizationManager.Instance.GetLocalizedText(key); }

    /// <summary>The boot scene after its first frame, with the given accounts registered.</summary>
    protected static Boot Boot(params string[] accounts)
    {
        foreach (var name in accounts) CombuManager.SeedAccount(name, name + "-pw", name + "@mail.test");
        var boot = Scene.BuildBoot();
        Engine.Step();
        return boot;
    }

    /// <summary>Types the credentials into the login screen and logs in.</summary>
    protected static void Login(UserManager um, string name, string password = null)
    {
        um.LoginUsername.text = name;
        um.LoginPassword.text = password ?? name + "-pw";
        um.UserLogin();
        Engine.Step(3);
    }

    protected static MessageDialog Dialog() { return Object.FindObjectOfType<MessageDialog>(); }
}
