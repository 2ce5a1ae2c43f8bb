/*
 * Keeps agreement flags for essential and optional terms in two static arrays sized by each enum's
 * MAX value, and stores each flag in PlayerPrefs as 1 or 0 under the enum member's name.
 * LoadSavedTerms fills the arrays from PlayerPrefs and reports whether every essential term is
 * agreed, while SaveTerms writes to both memory and PlayerPrefs. The getters read only memory, so
 * they return false until a load or save has run.
 */
using UnityEngine;

public static class SaveTermsAgreement
{
    /// <summary>
    /// Indexed by casting the enum to int, so MAX serves as the count and valid values run from 0
    /// to MAX-1.
    /// </summary>
    private static bool[] m_EssentialTerms = new bool[(int)eTermsEssential.MAX];
    private static bool[] m_OptionalTerms = new bool[(int)eTermsOptional.MAX];

    public static bool GetEssentialTerm(eTermsEssential essentialProp)
    {
        return m_EssentialTerms[(int)essentialProp];
    }

    public static bool GetOptionalTerm(eTermsOptional optionalProp)
    {
        return m_OptionalTerms[(int)optionalProp];
    }

    /// <summary>
    /// True only when every essential flag is true; also true if MAX is 0.
    /// </summary>
    public static bool CheckEssentialTerms()
    {
        bool result = true;
        
        for (int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            if(!m_EssentialTerms[i])
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Keys that were never saved read as PlayerPrefs' default of 0, which loads as not agreed.
    /// </summary>
    public static bool LoadSavedTerms()
    {
        for (int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            m_EssentialTerms[i] = LoadEssentialTerm((eTermsEssential)i);
        }

        for (int i = 0; i < (int)eTermsOptional.MAX; ++i)
        {
            m_OptionalTerms[i] = LoadOptionalTerm((eTermsOptional)i);
        }

        return CheckEssentialTerms();
    }

    /// <summary>
    /// Copies up to the shorter of each array's length and the enum count; extra input is ignored
    /// and missing entries keep their old values, so passing 2 flags when MAX is 3 leaves the third
    /// unchanged.
    /// </summary>
    public static void SaveTerms( bool[] essentialTerms, bool[] optionalTerms)
    {
        for(int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            if(i >= essentialTerms.Length)
            {
                break;
            }

            m_EssentialTerms[i] = essentialTerms[i];
            SaveEssentialTerm((eTermsEssential)i, m_EssentialTerms[i]);
        }

        for(int i = 0; i< (int)eTermsOptional.MAX; ++i)
        {
            if(i >= optionalTerms.Length)
            {
                break;
            }

            m_OptionalTerms[i] = optionalTerms[i];
            SaveOptionalTerm((eTermsOptional)i, m_OptionalTerms[i]);
        }
    }

    /// <summary>
    /// Clears both PlayerPrefs and the in-memory flags, whereas EditorInitTerms below clears
    /// PlayerPrefs only.
    /// </summary>
    public static void InitializeSavedTerms()
    {
        for (int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            SaveEssentialTerm((eTermsEssential)i, false);
        }

        for (int i = 0; i < (int)eTermsOptional.MAX; ++i)
        {
            SaveOptionalTerm((eTermsOptional)i, false);
        }

        InitLoadedTerms();
    }

    public static void EditorInitTerms()
    {
        for (int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            SaveEssentialTerm((eTermsEssential)i, false);
        }

        for (int i = 0; i < (int)eTermsOptional.MAX; ++i)
        {
            SaveOptionalTerm((eTermsOptional)i, false);
        }
    }

    private static void InitLoadedTerms()
    {
        for (int i = 0; i < (int)eTermsEssential.MAX; ++i)
        {
            m_EssentialTerms[i] = false;
        }

        for (int i = 0; i < (int)eTermsOptional.MAX; ++i)
        {
            m_OptionalTerms[i] = false;
        }
    }

    /// <summary>
    /// The key is the enum member's name, so renaming a member orphans its saved value.
    /// </summary>
    private static void SaveEssentialTerm(eTermsEssential essentialProp, bool isAgreed)
    {
        int tempState = (isAgreed == true ? 1 : 0);
        PlayerPrefs.SetInt(essentialProp.ToString(), tempState);
    }

    private static bool LoadEssentialTerm(eTermsEssential essentialProp)
    {
        int savedValue = PlayerPrefs.GetInt(essentialProp.ToString());

        if (savedValue == 0)
        {
            return false;
        }

        return true;
    }

    private static void SaveOptionalTerm(eTermsOptional optionalProp, bool isAgreed)
    {
        int tempState = (isAgreed == true ? 1 : 0);
        PlayerPrefs.SetInt(optionalProp.ToString(), tempState);
    }

    private static bool LoadOptionalTerm(eTermsOptional optionalProp)
    {
        int savedValue = PlayerPrefs.GetInt(optionalProp.ToString());

        if (savedValue == 0)
        {
            return false;
        }

        return true;
    }
}
