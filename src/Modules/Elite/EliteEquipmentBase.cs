using R2API;
using UnityEngine;
using RoR2;
using Path = System.IO.Path;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using System;
using Object = UnityEngine.Object;

namespace WispMod.Modules.Elite
{
    /// <summary>
    /// Statics are per closed generic type, so each concrete T gets its own instance.
    /// </summary>
    public abstract class EliteEquipmentBase<T> : EliteEquipmentBase where T : EliteEquipmentBase<T>
    {
        public static T instance { get; private set; }

        public EliteEquipmentBase()
        {
            // A second construction of the same T throws, so the first object stays the instance.
            if (instance != null) 
                throw new InvalidOperationException("Singleton class \"" + typeof(T).Name + "\" inheriting EquipmentBoilerplate/Equipment was instantiated twice");

             instance = this as T;
        }
    }
}
