/*
 * Provides one lazily created, process-wide locator that owns the main view model and acts as an
 * event hub. Callers use its On... methods, each of which logs the call and raises the matching
 * event. Views and view models can then signal each other about file data, tips, history, the
 * bottom panel, the input text and cloud-switch tips without holding references to each other.
 */
using System;
using DravoVel.Framework;
using DravoVel.Model.Entity;

namespace DravoVel.ViewModel;

public class VMLocator
{
    /// <summary>
    /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory once, on the first read of
    /// Instance, even under concurrent access.
    /// </summary>
    private static readonly Lazy<VMLocator> lazy = new(() => new VMLocator());

    public static VMLocator Instance => lazy.Value;

    /// <summary>
    /// Being private, this constructor makes Instance the only way to get the locator, so MainVM is
    /// created on that first access.
    /// </summary>
    private VMLocator()
    {
        Logs.Log("VMLocator Constructor Private");
        MainVM = new ViewModel.MainVM();
    }

    public ViewModel.MainVM MainVM { get; set; }

    public event EventHandler<FileModel> TransmitDataChanged;
    public event EventHandler<bool> ShowTipFunction;
    public event EventHandler<HistoryTalkModel> ShowHistoryFunction;
    public event EventHandler<bool> SelectFileTipFunction;
    public event EventHandler<bool> ShowBottomFunction;
    public event EventHandler<bool> ClearTextFunction;
    public event EventHandler<bool> SetInputTextFunction;
    public event Action ShowSwitchCloudTips;

    public void OnTransmitDataChanged(FileModel data)
    {
        Logs.Log("VMLocator OnTransmitDataChanged");
        // The null-conditional invoke turns each raise into a no-op when no handler is subscribed.
        TransmitDataChanged?.Invoke(this, data);
    }

    public void OnShowTipFunction(bool isShow)
    {
        Logs.Log("VMLocator OnVisibilityTipFunction");
        ShowTipFunction?.Invoke(this, isShow);
    }

    public void OnShowHistoryFunction(HistoryTalkModel historyTalk)
    {
        Logs.Log("VMLocator OnShowHistoryFunction");
        ShowHistoryFunction?.Invoke(this, historyTalk);
    }

    public void OnSelectFileTipFunction(bool isRemind)
    {
        Logs.Log("VMLocator OnSelectFileTipFunction");
        SelectFileTipFunction?.Invoke(this, isRemind);
    }

    public void OnShowButtomFunction(bool isShow)
    {
        Logs.Log("VMLocator OnShowButtomFunction");
        ShowBottomFunction?.Invoke(this, isShow);
    }

    public void OnClearTextFunction(bool isShow)
    {
        Logs.Log("VMLocator OnClearTextFunction");
        ClearTextFunction?.Invoke(this, isShow);
    }

    public void OnSetInputTextFunction(bool isShow)
    {
        Logs.Log("VMLocator OnSetInputTextFunction");
        SetInputTextFunction?.Invoke(this, isShow);
    }

    public void OnShowSwitchCloudTips()
    {
        Logs.Log("VMLocator OnShowSwitchCloudTips");
        ShowSwitchCloudTips?.Invoke();
    }
}
