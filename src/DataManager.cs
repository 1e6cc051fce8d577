/*
 * Process-wide singleton for game data: static monster, prop and bullet info filled from JSON,
 * role speed settings, energy, gold, a star counter and string encryption helpers. GetCtrl returns
 * the one instance made at type initialization, whose constructor starts energy at 5 and gold at
 * 10. InitGameDataByJson walks the "monster", "prop" and "bullet" arrays and appends one matching
 * Info subclass object per element. Encrypt and Decrypt form a DES pair over base64 text and
 * return their input whenever anything fails.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class DataManager
{
    private static readonly DataManager gDataManager = new DataManager();

    public static DataManager GetCtrl()
    {
        return gDataManager;
    }

    private DataManager()
    {
        mGameEnergy = 5;
        mGameGold = 10;
    }

    public bool IsDataInited = false;

    #region  Static Info
    public List<Info> StaticMonster = new List<Info>();
    public List<Info> StaticProp = new List<Info>();
    public List<Info> StaticBullet = new List<Info>();
    #endregion

    #region Role Speed
    public float RoleSpeed;
    public float RoleJump;

    public float SpeedPlus;
    #endregion

    #region   Received Data From WEB API

    #region Gold & Energy

    private int mGameEnergy;
    private int mGameGold;

    public int GameEnergy
    {
        get { return mGameEnergy; }
    }

    public int Gold
    {
        get { return mGameGold; }
    }

    public bool IsGoldEnough(int needGold)
    {
        return mGameGold >= needGold;
    }

    /// <summary>
    /// True while at least one energy point remains.
    /// </summary>
    public bool IsEnergyEnough()
    {
        return mGameEnergy > 0;
    }

    /// <summary>
    /// Subtracts unconditionally; IsGoldEnough is the separate check, and without it the balance
    /// can drop below zero.
    /// </summary>
    public void CostGold(int gold)
    {
        mGameGold -= gold;
    }

    public void CostEnergy()
    {
        // Like CostGold, this has no floor, so energy can go below zero.
        mGameEnergy--;
    }

    #endregion

    #region Repaired Data
    private int mStarCount = 0;

    public int Star
    {
        get { return mStarCount; }
    }

    public void SetGameStarAtBegin()
    {
        mStarCount = 0;
    }

    public void GetNewStar()
    {
        mStarCount++;
    }
    #endregion
    #endregion

    #region Data Init
    public Vector3 CameraDis;
    public void InitGameDataByJson(JsonData jd)
    {
        // The lists are appended to and never cleared, so a second call duplicates every entry.
        IsDataInited = true;

        InitByData(StaticMonster, jd["monster"], typeof(InfoMonster));

        InitByData(StaticProp, jd["prop"], typeof(InfoProp));

        InitByData(StaticBullet, jd["bullet"], typeof(InfoBullet));
    }

    private Info GetInfoByType(Type type)
    {
        if (typeof(InfoMonster) == type)
            return new InfoMonster();
        else if (typeof(InfoProp) == type)
            return new InfoProp();
        else if (typeof(InfoBullet) == type)
            return new InfoBullet();
        // Any other type yields null, and InitByData would then throw when it calls InitByJson on
        // it.
        return null;
    }

    private void InitByData(List<Info> list, JsonData jd, Type type)
    {
        // Elements are read in array order, so list positions match JSON positions.
        for (int i = 0; i < jd.Count; i++)
        {
            Info info = GetInfoByType(type);
            info.InitByJson(jd[i]);
            list.Add(info);
        }
    }
    #endregion

    #region Encrypt
    public static string Encrypt(string sourceString, string key)
    {
        if (string.IsNullOrEmpty(sourceString))
        {
            return sourceString;
        }
        try
        {
            // The key's UTF-8 bytes serve as both key and IV. DES needs 8 bytes for each, so any
            // other length throws, and the outer catch returns the source text unchanged.
            byte[] iv = Encoding.UTF8.GetBytes(key);
            byte[] rgbKey = Encoding.UTF8.GetBytes(key);
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(sourceString);
                try
                {
                    using (CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(rgbKey, iv), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(bytes, 0, bytes.Length);
                        cryptoStream.FlushFinalBlock();
                    }
                    // Swaps '+' for '_' in the base64 output; '/' and '=' stay as they are.
                    // Decrypt reverses the swap.
                    return Convert.ToBase64String(stream.ToArray()).Replace("+", "_");
                }
                catch (Exception)
                {
                    // A failure returns the plain input, so the result alone does not show whether
                    // encryption happened.
                    return sourceString;
                }
            }
        }
        catch (Exception)
        {
        }
        return sourceString;
    }

    public static string Decrypt(string encryptedString, string key)
    {
        if (string.IsNullOrEmpty(encryptedString))
        {
            return encryptedString;
        }
        // Undoes Encrypt's substitution before base64 decoding.
        encryptedString = encryptedString.Replace("_", "+");
        byte[] iv = Encoding.UTF8.GetBytes(key);
        byte[] rgbKey = Encoding.UTF8.GetBytes(key);
        DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
        using (MemoryStream stream = new MemoryStream())
        {
            try
            {
                byte[] encryptedBytes = Convert.FromBase64String(encryptedString);
                using (CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(rgbKey, iv), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                    cryptoStream.FlushFinalBlock();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
            catch (Exception)
            {
                // Malformed base64 or a key that does not match also come back as the unchanged
                // input.
                return encryptedString;
            }
        }
    }
    #endregion
}
