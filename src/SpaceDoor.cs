/*
 * Stores every door of a shared list except the one at the given index and returns one of them at
 * random; SetNextDoors must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceDoor : MonoBehaviour {
	List<SpaceDoor> ListOfNextDoors;


	public void SetNextDoors(int index, List<SpaceDoor> listOfDoors){
		ListOfNextDoors = new List<SpaceDoor>();
		for (int i = 0; i < listOfDoors.Count; i++) {
			if(i != index){
				ListOfNextDoors.Add(listOfDoors[i]);
			}
		}
	}

	public SpaceDoor GetRangeNextDoor(){
		return ListOfNextDoors[Random.Range(0, ListOfNextDoors.Count)];
	}


}
