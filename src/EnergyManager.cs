/*
 * Saved energy with time-based recovery. State is currentEnergy and the cap variableMax, plus
 * recoverTime, the ticks left until full, and timestamp, the tick at which energy is full. Every
 * change goes through SaveEnergy, which writes energy, the current tick and recoverTime and
 * schedules a full-energy notification. On load, Init rebuilds energy from how much of recoverTime
 * has elapsed. Update must be called regularly to advance recovery, and callback fires whenever
 * the count changes.
 */
using System;
using UnityEngine;

public class EnergyManager : SaveDataManager<EnergyManager>
{
    /// <summary>
    /// DateTime ticks per second (one tick is 100 ns), so interval is ENERGY_INTERVAL seconds
    /// expressed in ticks.
    /// </summary>
    private const long CONVERT_UNIT = 10000000;

    public Action callback;

    private int currentEnergy;
    private long timestamp;
    private long recoverTime;
    private long lastTimestamp;
    private long interval;
    private bool recovering;

    private int nextEnergyTime;
    private int variableMax;

    protected override void Init()
    {
        Singleton<NotificationManager>.Instance.Register();
        interval = ConstSaveData.ENERGY_INTERVAL * CONVERT_UNIT;
        InitEnergyMax();
        InitEnergy();
        if (!IsFull())
        {
            // A saved tick in the future means the clock moved back, so the remaining recoverTime
            // is kept and restarted from now.
            if (lastTimestamp > DateTime.Now.Ticks)
            {
                recovering = true;
                lastTimestamp = DateTime.Now.Ticks;
                timestamp = lastTimestamp + recoverTime;
                nextEnergyTime = (int)(recoverTime / CONVERT_UNIT % ConstSaveData.ENERGY_INTERVAL);
            }
            else if (DateTime.Now.Ticks < timestamp)
            {
                recoverTime = timestamp - DateTime.Now.Ticks;
                // Each whole interval still remaining is one missing energy, plus one for the
                // interval in progress. Example: cap 5 and 2.5 intervals left gives 5 - 2 - 1 = 2.
                currentEnergy = variableMax - (int)(recoverTime / interval) - 1;
                nextEnergyTime = (int)(recoverTime / CONVERT_UNIT % ConstSaveData.ENERGY_INTERVAL);
                recovering = true;
            }
            else
            {
                // The saved recovery time has already passed, so energy is full.
                recoverTime = 0;
                currentEnergy = variableMax;
            }
        }
    }

    void InitEnergyMax()
    {
        var max = Get("EnergyMax");
        // No saved cap yet, so it starts from ENERGY_MAX and stores it.
        if (max == string.Empty)
        {
            variableMax = ConstSaveData.ENERGY_MAX;
            SaveMax();
        }
        else
        {
            variableMax = max.ToInt();
        }
    }

    void InitEnergy()
    {
        var info = Get("EnergySaveInfo");
        if (info == string.Empty)
        {
            // First run starts full and saves that state.
            currentEnergy = variableMax;
            lastTimestamp = DateTime.Now.Ticks;
            SaveEnergy();

        }
        else
        {
            string[] ss = info.Split(',');
            currentEnergy = ss[0].ToInt();
            // The format is energy,savedTicks,recoverTicks, as written by SaveEnergy.
            lastTimestamp = long.Parse(ss[1]);
            recoverTime = long.Parse(ss[2]);
            timestamp = lastTimestamp + recoverTime;

        }
    }

    void DoCallback()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void SaveEnergy()
    {
        // Records now as the save tick; Init adds recoverTime to it to find when energy is full.
        string info = string.Format("{0},{1},{2}", currentEnergy, DateTime.Now.Ticks, recoverTime);
        Save("EnergySaveInfo", info);
        int seconds =(int)(recoverTime / CONVERT_UNIT);
        const string key = "EnergyFullNotice";
        string des = Singleton<TextManager>.Instance.Get(key);
        // Schedules the full-energy notification recoverTime seconds ahead, under the same key
        // every time.
        Singleton<NotificationManager>.Instance.Add(seconds, des, key);
    }

    public void SaveMax()
    {
        Save("EnergyMax", variableMax.ToString());
    }

    public int GetCurrentEnergy()
    {
        return currentEnergy;
    }

    public void Update()
    {
        if (!recovering)
        {
            return;
        }
        // Stops when full or when the remaining time has gone negative.
        if (IsFull() || recoverTime < 0)
        {
            recovering = false;
            recoverTime = 0;
            return;
        }
		recoverTime = timestamp - DateTime.Now.Ticks;
        // Less than one second left counts as full.
        if (recoverTime <= CONVERT_UNIT - 1)
        {
            nextEnergyTime = 0;
            currentEnergy = variableMax;
            DoCallback();
        }
        else
        {
            nextEnergyTime = (int)(recoverTime / CONVERT_UNIT % ConstSaveData.ENERGY_INTERVAL);
            // Subtracting one second matches the full check above, so the last unit arrives once
            // under a second is left. Example with a 300-second interval, cap 5 and 450 s left:
            // 449 s / 300 = 1 gives 5 - 1 - 1 = 3, and the next unit is 450 % 300 = 150 s away.
            int target = variableMax - (int)((recoverTime - CONVERT_UNIT) / interval) - 1;
            if (target != currentEnergy)
            {
                currentEnergy = target;
                DoCallback();
            }
        }
    }

    /// <summary>
    /// Energy never drops below 0, and spent is what was actually taken. Example: 1 energy and num
    /// 3 leave 0 energy and spent 1. An idle timer starts for the whole deficit; a running one
    /// pushes the full time back by spent intervals.
    /// </summary>
    public void Cost(int num = 1)
    {
        int spent = currentEnergy;
        currentEnergy -= num;
        if (currentEnergy < 0)
        {
            currentEnergy = 0;
        }
        else
        {
            spent = num;
        }

        if (!recovering && !IsFull())
        {
            recovering = true;
            recoverTime = (variableMax - currentEnergy) * interval;
            timestamp = DateTime.Now.Ticks + recoverTime;
            nextEnergyTime = ConstSaveData.ENERGY_INTERVAL;
        }
        else if (recovering)
        {
            recoverTime += spent * interval;
            timestamp += spent * interval;
        }
        SaveEnergy();
    }

    /// <summary>
    /// Does nothing when full. Reaching the cap clamps energy to it and stops recovery; otherwise
    /// the full time moves num intervals earlier.
    /// </summary>
    public void Add(int num = 1)
    {
        if (IsFull())
        {
            return;
        }
        currentEnergy += num;
        if (IsFull())
        {
            recoverTime = 0;
            recovering = false;
            currentEnergy = variableMax;
        }
        else
        {
            recoverTime -= num * interval;
            timestamp -= num * interval;
            recovering = true;
        }
        SaveEnergy();
        DoCallback();
    }

    /// <summary>
    /// Unlike Add, this can raise energy above the cap and never clamps.
    /// </summary>
    public void ForceAdd(int num = 1)
    {
        currentEnergy += num;
        if (IsFull())
        {
            recovering = false;
            recoverTime = 0;
        }
        else
        {
            recoverTime -= num * interval;
            timestamp -= num * interval;
        }
        SaveEnergy();
        DoCallback();
    }

    public void AddToMax()
    {
        recovering = false;
        recoverTime = 0;
        nextEnergyTime = 0;
        currentEnergy = variableMax;
        SaveEnergy();
        DoCallback();
    }

    public void AddUpperLimit(int num = 1)
    {
        // The cap check uses the value before the increase. If energy is then below the cap, the
        // timer restarts from now for the whole deficit.
        if (variableMax < 7)
        {
            variableMax += num;
            SaveMax();
            if (!IsFull())
            {
                recovering = true;
                recoverTime = (variableMax - currentEnergy) * interval;
                timestamp = DateTime.Now.Ticks + recoverTime;
                nextEnergyTime = ConstSaveData.ENERGY_INTERVAL;
                SaveEnergy();
            }
        }
    }
    
    public bool IsUpperLimited()
    {
        return variableMax >=7;
    }

    public int GetUpperLimit()
    {
        return variableMax;
    }

    public int GetRecoverTime()
    {
        int seconds = (int)(recoverTime / CONVERT_UNIT);
        return seconds > 0 ? seconds : 0;
    }

    public int GetNextEnergyTime()
    {
        if (IsFull())
        {
            return 0;
        }
        return nextEnergyTime;
    }

    /// <summary>
    /// Example: 3725 gives "01:02:05" and 125 gives "02:05"; hours appear only when nonzero.
    /// </summary>
    public string GetTimeString(int sec)
    {
        int h = sec / 3600;
        int m = (sec % 3600) / 60;
        int s = sec % 60;
        string des;
        if (h == 0)
        {
            des = string.Format("{0}:{1}", m.ToString("D2"), s.ToString("D2"));
        }
        else
        {
            des = string.Format("{0}:{1}:{2}", h.ToString("D2"), m.ToString("D2"), s.ToString("D2"));
        }
        return des;
    }

    public bool IsFull()
    {
        return currentEnergy >= variableMax;
    }
}
