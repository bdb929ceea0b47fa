/*
 * Defines view-name constants and a base view model whose IsBusy flag is driven by a counter of
 * outstanding tasks. IsBusy stays true until each GoBusy call is matched by a TryCancelBusy call,
 * or until ForceToCancelBusy clears it at once.
 */
using DravoVel.Framework.Binding;
using DravoVel.Localization;
using System.Windows;

namespace DravoVel.ViewModel;

public class ViewNames
{
    public const string CreatNewDialogue = nameof(CreatNewDialogue);
    public const string ChatHistoryPanel = nameof(ChatHistoryPanel);
    public const string MoreFunction = nameof(MoreFunction);
}

/// <summary>
/// ViewModel基础对象
/// </summary>
public abstract class VMBase : BindableBase
{
    private int _taskNum;
    private bool _isBusy;

    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }

    protected void GoBusy()
    {
        IsBusy = true;
        if (_taskNum < 0)
        {
            _taskNum = 0;
        }
        _taskNum++;
    }

    protected void TryCancelBusy()
    {
        _taskNum--;
        // Clamping to zero stops extra cancels from making the count negative, so the next GoBusy
        // starts again from one.
        if (_taskNum < 1)
        {
            _taskNum = 0;
            IsBusy = false;
        }
    }

    protected void ForceToCancelBusy()
    {
        IsBusy = false;
        _taskNum = 0;
    }

    protected Window GetWindow(string name)
    {
        Window? win = null;
        foreach (Window item in Application.Current.Windows)
        {
            if (name.Equals(item?.Name))
            {
                win = item;
                break;
            }
        }

        // When no open window has that name, a new Window that has not been shown is returned
        // instead of null.
        return win ?? new Window();
    }
}
