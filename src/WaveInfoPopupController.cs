/*
 * Drives a tappable popup that shows wave contents as text lines and a footer, and forwards taps
 * through OnWavePopupInfoTapped. On Start it broadcasts itself on the Messenger under
 * EVENT_WAVE_INFO_POPUP_SPAWN. Both SetData overloads format the wave text and commit it to the
 * text mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveInfoPopupController : MonoBehaviour
{
    public const string EVENT_WAVE_INFO_POPUP_SPAWN = "savethecave.event.waveinfopopup.spawn";

    public struct WaveInfo
    { 
        public string monsterName;
        public int monsterCount;
    };

    public Action OnWavePopupInfoTapped;

    public tk2dUIItem uiItem;
    public tk2dTextMesh waveTextLabel;
    public tk2dTextMesh footerText;

    #region MonoBehavior implementation
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled popup does not react to clicks.
        this.uiItem.OnClick += this.HandleOnClick;
    }

    void OnDisable()
    {
        this.uiItem.OnClick -= this.HandleOnClick;
    }

    void Start()
    {
        Messenger<WaveInfoPopupController>.Broadcast(EVENT_WAVE_INFO_POPUP_SPAWN, this, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void Update()
    {
        
    }

    #endregion

    public void SetData(List<WaveInfo> waveInfos)
    {
        // Each entry becomes "name xcount", and the entries are joined by newlines. For example,
        // {Bat,3} and {Rat,2} give "Bat x3" with "Rat x2" on the next line.
        List<string> waveInfoList = new List<string>();
        foreach (WaveInfo waveInfo in waveInfos)
        {
            string waveString = waveInfo.monsterName + " x" + waveInfo.monsterCount;
            waveInfoList.Add(waveString);
        }

        // The list needs at least one entry, since the first one is read by index before the rest
        // are appended.
        string dataString = waveInfoList[0];
        waveInfoList.RemoveAt(0);
        foreach (string waveInfoString in waveInfoList)
        {
            dataString += "\n" + waveInfoString;
        }

        this.waveTextLabel.text = dataString;
        // Commit applies the changed text to the tk2d mesh.
        this.waveTextLabel.Commit();
    }

    public void SetData(string monsterName, int monsterCount)
    {
        this.waveTextLabel.text = monsterName + " x" + monsterCount;
        this.waveTextLabel.Commit();
    }

    /// <summary>
    /// Called without an argument, the footer shows the default prompt.
    /// </summary>
    public void SetFooterText(string text = "Tap again to call it early")
    {
        this.footerText.text = text;
        this.footerText.Commit();
    }
    
    #region Event handlers
    void HandleOnClick()
    {
        if (this.OnWavePopupInfoTapped != null)
        {
            this.OnWavePopupInfoTapped();
        }
    }

    #endregion
}
