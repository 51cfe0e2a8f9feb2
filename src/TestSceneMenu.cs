/*
 * Switches between tab views. Buttons and views are paired by index, so _tabViews needs at least
 * as many entries as _tabButtons. One view is open at a time, and its button is disabled so it
 * can't be reopened.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSceneMenu : MonoBehaviour
{
    [SerializeField]
    private Button[] _tabButtons;

    [SerializeField]
    private GameObject[] _tabViews;

    private int _currentTabIndex;

    private void Start()
    {
        CloseAllTabs();
        OpenTab(0);

        for (int i = 0; i < _tabButtons.Length; ++i)
        {
            // Copies the loop variable so each listener captures its own index rather than the
            // shared counter.
            int index = i;

            _tabButtons[i].onClick.AddListener(() => OpenTab(index));
        }
    }

    private void CloseAllTabs()
    {
        for (int i = 0; i < _tabButtons.Length; ++i)
        {
            CloseTab(i);
        }
    }

    private void CloseTab(int index)
    {
        _tabButtons[index].interactable = true;
        _tabViews[index].SetActive(false);
    }

    private void OpenTab(int index)
    {
        // _currentTabIndex starts at 0, so the first OpenTab from Start closes tab 0 again before
        // reopening it.
        if (_currentTabIndex >= 0)
        {
            CloseTab(_currentTabIndex);
        }

        _currentTabIndex = index;

        _tabButtons[_currentTabIndex].interactable = false;
        _tabViews[_currentTabIndex].SetActive(true);
    }
}
