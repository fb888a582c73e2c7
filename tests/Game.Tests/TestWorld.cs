using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program for each test: the engine stand-in's state and the game's statics
/// as they are before the first scene loads. Tests that use it run one at a time.
/// </summary>
public abstract class TestWorld : IDisposable
{
    protected TestWorld()
    {
        EngineHost.Reset();
        EngineHost.EchoLogToConsole = true;
        ResetGameStatics();
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// A GameObject whose fields are set before its scripts wake, as a scene's are: add the
    /// components, set them, then activate it.
    /// </summary>
    protected static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    /// <summary>
    /// Steps frames until the condition holds; false if it never did within the frames.
    /// </summary>
    protected static bool StepUntil(Func<bool> condition, int maxFrames = 2000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
            {
                return true;
            }
            EngineHost.Step();
        }
        return condition();
    }

    /// <summary>
    /// The engine's state is cleared and the game's static fields go back to their initial values,
    /// as at the program's start: field initialisers run again first, then the static constructors.
    /// </summary>
    private static void ResetGameStatics()
    {
        Type[] types = typeof(GameManager).Assembly.GetTypes();
        foreach (Type type in types)
        {
            if (!type.IsGenericTypeDefinition)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }
        EngineHost.Reset();
        foreach (Type type in types)
        {
            if (type.IsGenericTypeDefinition)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }
        foreach (bool explicitConstructor in new[] { false, true })
        {
            foreach (Type type in types)
            {
                bool isExplicit = (type.Attributes & TypeAttributes.BeforeFieldInit) == 0;
                if (!type.IsGenericTypeDefinition && type.TypeInitializer != null && isExplicit == explicitConstructor)
                {
                    // Reflection's Invoke of a type initialiser doesn't run it again: call it.
                    DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }
}
