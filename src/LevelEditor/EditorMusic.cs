/*
 * Plays a random music clip in a loop, picking a new clip every waitInterval seconds, and mutes it
 * while the editor is in play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor {
[RequireComponent(typeof(AudioSource))]
public class EditorMusic : MonoBehaviour {

    [Space]
    [SerializeField] EditorController editor;
    [SerializeField] AudioSource audioSource;

    public AudioClip[] musicClips;

    /// <summary>
    /// Seconds between picks, counted from each Play call whatever the clip's length.
    /// </summary>
    public int waitInterval = 300;

    void OnValidate() {
        if (editor == null) {
            editor = FindObjectOfType<EditorController>();
            if (editor == null) {
                Debug.LogError("No EditorController in scene!");
            }
        }
        if (audioSource == null) {
            audioSource = GetComponent<AudioSource>();
        }
    }

    void Start() {
        editor.onPlayModeChange += onPlayModeChange;
        StartCoroutine(playMusicRoutine());
    }

    void onPlayModeChange(bool playMode) {
        audioSource.mute = playMode;
    }

    IEnumerator playMusicRoutine() {
        while (true) {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
            // come up, including the clip just played.
            AudioClip nextClip = musicClips[Random.Range(0, musicClips.Length)];
            audioSource.clip = nextClip;
            audioSource.Play();
            yield return new WaitForSeconds(waitInterval);
        }
    }
}}
