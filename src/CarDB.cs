/*
 * Reads the car table from the Json/CarJson resource and keeps it both as a parsed array and as a
 * dictionary keyed by car id.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CarDB
{
    public Car [] _carData;
    public Dictionary<int, Car> _car = new Dictionary<int, Car>();
    
    public void Load()
    {
        TextAsset _textAsset = (TextAsset)Resources.Load("Json/CarJson", typeof(TextAsset));        
        JsonData json = JsonMapper.ToObject(_textAsset.ToString());
        _carData = JsonMapper.ToObject<Car[]>(json.ToJson());

        _car.Clear();

        for(int i = 0; i < _carData.Length; i++)
        {
            // Duplicate ids keep their first row; later rows with the same id remain only in
            // _carData.
            if (_car.ContainsKey(_carData[i].id) == false)
            {
                _car.Add(_carData[i].id, _carData[i]);
            }
        }
    }



    public class Car
    {
        public int id; //unique id
        public int fuel;
        public int speed;
        public int power;
        public int price;
    }
}
