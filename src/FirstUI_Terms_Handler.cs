/*
 * Shows a terms-agreement panel only when no saved agreement exists, mirrors each term's flag onto
 * a check object, and enables the commit button only once every essential term is on.
 * CheckTermsAgreed is the entry point: it returns true from saved data, or activates the panel and
 * calls InitRefresh to load stored flags from SaveTermsAgreement. The toggle methods flip one
 * flag, then redraw its check object and the commit buttons. OnClickCommit saves both arrays,
 * hides the panel and notifies PARENT_HANDLER when it is set.
 */
using UnityEngine;

public class FirstUI_Terms_Handler : MonoBehaviour {

    [SerializeField] private GameObject m_CommitEnabled;
    [SerializeField] private GameObject m_CommitDisabled;

    [System.NonSerialized] public FirstUI_EventHandler PARENT_HANDLER;

    /// <summary>
    /// One flag per essential term, indexed by the int value of eTermsEssential; RefreshEssential
    /// uses the same index into m_CheckObjectEssential, so that array needs at least as many
    /// entries.
    /// </summary>
    private bool[] m_EssentialTerms = new bool[2];
    /// <summary>
    /// Empty, so the optional loop in InitRefresh does nothing and SaveTerms receives an empty
    /// array.
    /// </summary>
    private bool[] m_OptionalTerms = new bool[0];

    [SerializeField] private GameObject[] m_CheckObjectEssential = new GameObject[2];
    [SerializeField] private GameObject[] m_CheckObjectOptional = new GameObject[0];

    public void ShowTermEntireText()
    {
        Application.OpenURL("http://www.studio.example/termsofservice-en");
    }

    public void ShowIndivisualEntireText()
    {
        Application.OpenURL("http://www.studio.example/privacypolicy-en");
    }

    public bool CheckTermsAgreed()
    {
        if (SaveTermsAgreement.LoadSavedTerms() == true)
            return true;

        // Need to show this UI...
        gameObject.SetActive(true);
        // Loads the stored per-term flags so the panel opens with the saved state, not the field
        // defaults.
        InitRefresh();

        return false;
    }

    public void InitRefresh()
    {
        for (int i = 0; i < m_EssentialTerms.Length; i++)
        {
            m_EssentialTerms[i] = SaveTermsAgreement.GetEssentialTerm((eTermsEssential)i);
            RefreshEssential((eTermsEssential)i);
        }

        for (int i = 0; i < m_OptionalTerms.Length; i++)
        {
            m_OptionalTerms[i] = SaveTermsAgreement.GetOptionalTerm((eTermsOptional)i);
            RefreshOptional((eTermsOptional)i);
        }

        RefreshCommit();
    }

    private void RefreshEssential(eTermsEssential essentialTerm)
    {
        if (m_CheckObjectEssential[(int)essentialTerm] != null)
        {
            m_CheckObjectEssential[(int)essentialTerm].SetActive(m_EssentialTerms[(int)essentialTerm]);
        }
    }

    private void RefreshOptional(eTermsOptional optionalTerm)
    {
        if (m_CheckObjectOptional[(int)optionalTerm] != null)
        {
            m_CheckObjectOptional[(int)optionalTerm].SetActive(m_OptionalTerms[(int)optionalTerm]);
        }
    }

    private void RefreshCommit()
    {
        bool bAllEssentialAgree = CheckAllEssential();

        if (m_CommitEnabled != null)
        {
            m_CommitEnabled.SetActive(bAllEssentialAgree);
        }

        if (m_CommitDisabled != null)
        {
            m_CommitDisabled.SetActive(!bAllEssentialAgree);
        }

    }

    private bool CheckAllEssential()
    {
        // Returns true for an empty array, because the flag starts true and only a false entry
        // clears it.
        bool allEssentialAgreed = true;

        for (int i = 0; i < m_EssentialTerms.Length; i++)
        {
            if (m_EssentialTerms[i] == false)
                allEssentialAgreed = false;
        }
        return allEssentialAgreed;
    }

    public void OnClickCommit()
    {
        // Repeats the check that RefreshCommit uses for the buttons, so nothing is saved unless
        // every essential flag is true.
        if (CheckAllEssential() == false)
            return;

        SaveTermsAgreement.SaveTerms(m_EssentialTerms, m_OptionalTerms);
        EndTermsUI();
    }

    private void EndTermsUI()
    {
        gameObject.SetActive(false);
        if (PARENT_HANDLER != null)
        {
            PARENT_HANDLER.SetTermsAgreed();
        }
    }

    private void ToggleEssential(eTermsEssential essentialTerm)
    {
        // XOR with true flips the flag: false becomes true and true becomes false.
        m_EssentialTerms[(int)essentialTerm] ^= true;
        RefreshEssential(essentialTerm);
        // The commit buttons are redrawn after every toggle because the all-essential result may
        // have changed.
        RefreshCommit();
    }

    private void ToggleOptional(eTermsOptional optionalTerm)
    {
        m_OptionalTerms[(int)optionalTerm] ^= true;
        RefreshOptional(optionalTerm);
        RefreshCommit();
    }

    public void ToggleEssential_1()
    {
        ToggleEssential(eTermsEssential.Term_Essential_1);
    }

    public void ToggleEssential_2()
    {
        ToggleEssential(eTermsEssential.Term_Essential_2);
    }
}
