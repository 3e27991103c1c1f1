/*
 * Keeps the player's gold, chosen car and per-car purchase and upgrade grades, persisted through
 * ObscuredPrefs. RegisterCheck writes defaults for any missing keys, Load reads them into the
 * fields and the userCar dictionary, and Save writes the fields back. Per-car keys come from
 * GlobalEnum.CarSaveType for each id in DataManager.carDB._car, so the car table must be loaded
 * first for any per-car entries to be read or written.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using CarDBInfo = CarDB.Car;

public class PlayerDB
{
    public ObscuredInt gold;
    public ObscuredInt choiceCar;
    /// <summary>
    /// Filled by Load with one entry per car id in the car table; Save indexes it by those ids.
    /// </summary>
    public Dictionary<int, UserCar> userCar = new Dictionary<int, UserCar>();


    public void RegisterCheck()
    {
        // The IsPlay flag marks that first-launch defaults exist: gold 0 and car 0 are written
        // only when it is unset.
        if (ObscuredPrefs.GetBool("IsPlay") == false)
        {
            ObscuredPrefs.SetBool("IsPlay", true);
            ObscuredPrefs.SetInt("Gold", 0);
            ObscuredPrefs.SetInt("ChoiceCar", 0);
        }

        foreach (KeyValuePair<int, CarDBInfo> iter in DataManager.carDB._car)
        {
            CarDBInfo data = iter.Value;

            // Each car key is written only if absent, so cars added to the table later get
            // defaults without resetting saved progress.
            if (ObscuredPrefs.HasKey(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.PURCHASE)) == false)
            {
                ObscuredPrefs.SetBool(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.PURCHASE), false);                
            }
            if (ObscuredPrefs.HasKey(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.FUEL)) == false)
            {
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.FUEL), 0);                
            }
            if (ObscuredPrefs.HasKey(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.SPEED)) == false)
            {
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.SPEED), 0);
            }
            if (ObscuredPrefs.HasKey(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.POWER)) == false)
            {
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.POWER), 0);
            }
        }
    }

    public void Load()
    {
        // Clearing first lets Load run again without Add throwing on ids already present.
        userCar.Clear();

        // On first launch this writes the defaults, then loads them.
        if (ObscuredPrefs.GetBool("IsPlay"))
        {
            gold = ObscuredPrefs.GetInt("Gold");
            choiceCar = ObscuredPrefs.GetInt("ChoiceCar");
            
            foreach(KeyValuePair<int, CarDBInfo> iter in DataManager.carDB._car)
            {
                CarDBInfo data = iter.Value;
                UserCar userCarData = new UserCar();
                
                userCarData.id = data.id;
                userCarData.purchase = ObscuredPrefs.GetBool(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.PURCHASE));
                userCarData.fuelGrade = ObscuredPrefs.GetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.FUEL));
                userCarData.speedGrade = ObscuredPrefs.GetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.SPEED));
                userCarData.powerGrade = ObscuredPrefs.GetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.POWER));
                
                userCar.Add(data.id, userCarData);
            }
        }
        else
        {
            RegisterCheck();
            // The recursion ends because RegisterCheck has just set IsPlay to true.
            Load();
        }
    }

    public void Save()
    {
        if (ObscuredPrefs.GetBool("IsPlay"))
        {
            ObscuredPrefs.SetInt("Gold", gold);
            ObscuredPrefs.SetInt("ChoiceCar", choiceCar);

            foreach (KeyValuePair<int, CarDBInfo> iter in DataManager.carDB._car)
            {
                CarDBInfo data = iter.Value;
                // userCar[data.id] throws KeyNotFoundException if Load has not run since the car
                // table gained this id.
                ObscuredPrefs.SetBool(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.PURCHASE), userCar[data.id].purchase);
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.FUEL), userCar[data.id].fuelGrade);
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.SPEED), userCar[data.id].speedGrade);
                ObscuredPrefs.SetInt(GlobalEnum.CarSaveType(data.id, GlobalEnum.CAR_SAVE_TYPE.POWER), userCar[data.id].powerGrade);
            }
        }
        else
        {
            // Before first registration only defaults are written; the current field values are
            // not saved.
            RegisterCheck();
        }
    }



    /// <summary>
    /// Player-side state for one car, keyed by the same id as CarDB.Car.
    /// </summary>
    public class UserCar
    {
        public int id;
        public bool purchase;
        public int fuelGrade;
        public int speedGrade;
        public int powerGrade;
    }
}
