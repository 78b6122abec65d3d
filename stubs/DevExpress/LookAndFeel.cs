// Stand-in for DevExpress (DevExpress.LookAndFeel, DevExpress.Skins, and the custom skin assembly's
// DevExpress.UserSkins class): the look and feel only holds a skin name; no skin is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.LookAndFeel
{
    /// <summary>The skin a control (or, through Default, the whole application) asks for.</summary>
    public class UserLookAndFeel
    {
        private static UserLookAndFeel defaultLookAndFeel;
        private string skinName = string.Empty;

        public UserLookAndFeel()
        {
            UseDefaultLookAndFeel = true;
        }

        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel ?? (defaultLookAndFeel = new UserLookAndFeel()); }
        }

        public event EventHandler StyleChanged;

        public string SkinName
        {
            get { return skinName; }
            set
            {
                if (skinName == value)
                    return;
                skinName = value;
                if (StyleChanged != null)
                    StyleChanged(this, EventArgs.Empty);
            }
        }

        public bool UseDefaultLookAndFeel { get; set; }

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
        }
    }

    /// <summary>Component whose LookAndFeel is the application's default one.</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel()
        {
        }

        public DefaultLookAndFeel(IContainer container)
        {
            container.Add(this);
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return UserLookAndFeel.Default; }
        }
    }
}

namespace DevExpress.Skins
{
    /// <summary>Keeps the assemblies registered as holding skins.</summary>
    public class SkinManager
    {
        private static SkinManager defaultManager;
        private readonly List<Assembly> assemblies = new List<Assembly>();

        public static SkinManager Default
        {
            get { return defaultManager ?? (defaultManager = new SkinManager()); }
        }

        public void RegisterAssembly(Assembly assembly)
        {
            if (!assemblies.Contains(assembly))
                assemblies.Add(assembly);
        }
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>Marks the custom skin assembly (here: this stand-in) for SkinManager.RegisterAssembly.</summary>
    public class IxnenexSP
    {
    }
}
