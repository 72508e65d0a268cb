/*
 * Builds scene objects in code. Child places a named object under a parent. Box makes an
 * eight-corner mesh, which Visual and Collider attach as a renderer or a mesh collider. Label,
 * Tmp, Button and Screen add UI parts on new children. The two static fields are shared state that
 * only Button reads, so they must hold the current sound prefab and click clip before any button
 * is built.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

/// <summary>
/// Small helpers that put objects together as the editor would: children, boxes, texts and buttons.
/// </summary>
public static class Build
{
    public static SoundPlayer soundPlayerPrefab;
    public static AudioClip clickClip;

    public static GameObject Child(Transform parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // Passing false keeps local values, so the localPosition set next is relative to the
        // parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Mesh Box(Vector3 min, Vector3 max)
    {
        var vertices = new Vector3[8];
        // Each bit of i picks min or max on one axis: bit 0 for x, bit 1 for y and bit 2 for z, so
        // i = 5 gives (max.x, min.y, max.z).
        for (int i = 0; i < 8; i++)
            vertices[i] = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
        return new Mesh { vertices = vertices };
    }

    public static MeshRenderer Visual(GameObject go, Mesh mesh, string material)
    {
        go.AddComponent<MeshFilter>().mesh = mesh;
        var renderer = go.AddComponent<MeshRenderer>();
        // Every call makes a new material from the given name.
        renderer.sharedMaterials = new[] { new Material(material) };
        return renderer;
    }

    public static MeshCollider Collider(GameObject go, Mesh mesh, string layer, bool trigger)
    {
        go.layer = LayerMask.NameToLayer(layer);
        var collider = go.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;
        collider.isTrigger = trigger;
        return collider;
    }

    public static Text Label(Transform parent, string name, string text = "")
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static TextMeshProUGUI Tmp(Transform parent, string name)
    {
        return Child(parent, name).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A button that calls its method and plays a click; selecting it plays the same UI-layer sound.</summary>
    public static Button Button(Transform parent, string name, Action onClick)
    {
        GameObject go = Child(parent, name);
        var button = go.AddComponent<Button>();
        var sound = go.AddComponent<SoundPlayerCreator>();
        sound.soundPlayerPrefab = soundPlayerPrefab;
        sound.audioClip = clickClip;
        sound.uiLayer = true;
        go.AddComponent<SelectSound>().sound = sound;
        // The sound listener is added first, so the click plays before onClick runs.
        button.onClick.AddListener(sound.Play);
        button.onClick.AddListener(onClick);
        return button;
    }

    public static T Screen<T>(Transform parent, string name) where T : UIScreen, new()
    {
        GameObject go = Child(parent, name);
        // Screens start inactive; a caller that wants one shown activates it, as MainMenu does
        // with Top.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The clip is mono at 44100 samples a second, so 0.1 seconds gives 4410 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}

/// <summary>
/// Plays the part of the event trigger a scene puts on a button: a selected button plays its sound.
/// </summary>
public class SelectSound : MonoBehaviour, ISelectHandler
{
    public SoundPlayerCreator sound;

    public void OnSelect(BaseEventData eventData)
    {
        sound.Play();
    }
}
