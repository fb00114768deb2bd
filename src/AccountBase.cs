/*
 * Holds ad unit identifiers and a table of publisher accounts as a Unity asset, and picks the
 * account whose code equals accountName. Each entry carries a five-string array holding, by
 * position, a package pattern, a display name, a hashtag, a colour word and a document address.
 * GetAccounts returns the matching entry or falls back to the first one.
 */
using System;
using System.Linq;
using UnityEngine;

public class AccountBase : ScriptableObject
{
    public string unityId;
    public string bannerId;
    public string interId;

    public string accountName= "JalsaZo";
    public string urlAppMarket = "ссылка на аппу";

    public Accounts[] accounts = new Accounts[]
    {
        new Accounts("JalsaZo", new[]
        {
            "com.jalsazo.*", "JalsaZo", "#jalsazo", "white",
            "https://docs.google.com/document/d/DOCUMENT_ID_1/edit?usp=sharing"
        }),
        new Accounts("NorriRel Apps", new[]
        {
            "com.norrirel.*", "NorriRel+Apps", "#norrirelapps", "white",
            "https://docs.google.com/document/d/DOCUMENT_ID_2/edit?usp=sharing"
        }),
        new Accounts("Zaldadex Apps", new[]
        {
            "com.zaldadex.*", "Zaldadex+Apps", "#yamiapps", "white",
            "https://docs.google.com/document/d/DOCUMENT_ID_3/edit?usp=sharing"
        }),
        new Accounts("SelteMex", new[]
        {
            "com.seltemex.*", "SelteMex", "#seltemex", "black",
            "https://docs.google.com/document/d/DOCUMENT_ID_4/edit?usp=sharing"
        }),
        new Accounts("BelroDor", new[]
        {
            "com.belrodor.*", "BelroDor", "#belrodor", "black",
            "https://docs.google.com/document/d/DOCUMENT_ID_5/edit?usp=sharing"
        }),
        new Accounts("MeltaniaGames", new[]
        {
            "com.meltania.*", "MeltaniaGames", "#meltaniagames", "black",
            "https://docs.google.com/document/d/DOCUMENT_ID_6/edit?usp=sharing"
        })
    };

    /// <summary>
    /// Scans the array twice, once with Any and once with FirstOrDefault, so with duplicate codes
    /// the first match wins. If nothing matches, an error is logged and accounts[0] is returned, so
    /// an empty array throws IndexOutOfRangeException here.
    /// </summary>
    public Accounts GetAccounts()
    {
        if (accounts.Any(x=> x.code== accountName))
        {
            return accounts.FirstOrDefault(x => x.code == accountName);
        }
        
        Debug.LogError("Не заданн аккаунт");
        return accounts[0];
    }

    [Serializable]
    public class Accounts
    {
        public string code;
        public string[] value;

        public Accounts(string code, string[] value)
        {
            this.code = code;
            this.value = value;
        }
    }
}
