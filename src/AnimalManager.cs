/*
 * Spreads this object's children along the x range from minX to maxX at height 27. Start gathers
 * the children and works out an even spacing, then Init places each one a random step past the one
 * before it.
 */
using UnityEngine;
using DG.Tweening;

public class AnimalManager : MonoBehaviour {

    Transform[] animals;
    Transform[] placePoints;

    public int minX;
    public int maxX;

    [SerializeField]
    private bool spawnChickens;
    int length;
    int dist;
    int xPos;
    int step;

    // Use this for initialization
    void Start () {

        length = maxX - minX;

        animals = new Transform[transform.childCount];

        for(int i = 0; i < transform.childCount; i++){
            animals[i] = transform.GetChild(i);
        }

        // For example, minX 0, maxX 400 and four children give a spacing of 100.
        dist = length / animals.Length;

        xPos = minX;

        Init();
    }
	   
    void Init(){
      	for(int i = 0; i < animals.Length; i++){

            if(i == 0){
                // The int overload excludes its maximum, so the first step falls in 60..109 and
                // later steps in 60..139.
                step = Random.Range(dist-40, dist+10);
            }else{
                step = Random.Range(dist-40, dist+40);
            }

            xPos += step;

            // Once the clamp reaches maxX, any animals left in the loop share that position.
            xPos = Mathf.Clamp(xPos, minX, maxX);

            animals[i].position = new Vector2(xPos, 27);
        }
        
        // Resets the position so the next placement pass starts again from minX.
        xPos = minX;

        if(spawnChickens){
            
        }
    }

    void SpawnChicken(){
        if(spawnChickens){
            for(int i = 0; i < animals.Length; i++){
                step = Random.Range(dist-40, dist+40);

                xPos += step;

                xPos = Mathf.Clamp(xPos, minX, maxX);

                animals[i].position = new Vector2(xPos, 27);
            }
        }
    }

}
