/*
 * A shop item for a part or camo: its selection mark, part group and id, and its cost per weapon
 * (0 open, -1 locked by an ad, above 0 coins).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartItem : MonoBehaviour
{
	public Image selectImage;
	public GameMode.GroupPart groupPart;
	public int id;
	public List<int> costList;
}
