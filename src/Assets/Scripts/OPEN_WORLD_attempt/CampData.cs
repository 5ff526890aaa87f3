using UnityEngine;

public class CampData : MonoBehaviour {		//ДАННЫЕ ОБ ЛАГЕРЕ ВОЙНОВ ОХРАНЯЮЩИХ СУНДУК
	public CageOpening[] AllCages;	//КЛЕТИ
	public ChestOpening[] AllChests;	//СУНДУКИ (В ПРИНЦИПЕ МОЖНО ОДИН ЗАСУНДУКИТЬ)
	public PointsList AllEnemies;	//ВСЕ ТОЧКИ ГДЕ НАДО РАССТАВИТЬ ВРАГОВ, КАК ПРАВИЛО 4 ТОЧКИ.
	public Transform bigPart, smallPart; //ПЕРЕМЕЩАЕТ ЛАГЕРЬ ДО НУЖНЫХ ПОЗИЦИЙ ЧТОБЫ ИГРОК ЗАСТАЛ ДЛЯ НЕГО КАРТИНЫ МАКСИМАЛЬНО ЭПИЧНО
	public Totem totem;				//ВРАЖЕСКИЙ ТОТЕМ, ТОЛЬКО ДЛЯ ТОГО ЧТОБЫ ОН СУЩЕСТВОВАЛ :)

}
