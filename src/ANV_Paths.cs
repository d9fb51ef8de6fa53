/*
 * Picks the waypoint path for each ant and briefly swaps the goal texture when an ant arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ANV_Paths : MonoBehaviour {
  public ParticleSystem onPathDone;
  public MeshRenderer goal;
  public List<Transform> paths = new List<Transform>();

	public Transform[] GetPath(){
    int rangePaths = S1G7_LIE_ANV.instance.currentLevel;
    if(rangePaths > paths.Count){
      rangePaths=paths.Count;
    }
    // Only the first currentLevel paths can be chosen; for example, level 2 with 5 paths gives
    // index 0 or 1. Each child of the chosen path becomes one waypoint.
    int random = Random.Range(0, rangePaths);
    Transform path = paths[random];
    Transform[] points = new Transform[path.childCount];
    for(int i = 0; i < points.Length; i++){
      points[i] = path.GetChild(i);
    }
    return points;
  }

  public void AntGoal(bool isCorrect=true){
    if(isCorrect){
      onPathDone.Play();
      goal.material.mainTexture = S1G7_LIE_ANV.instance.onGoalOk;
    }
    else{
      goal.material.mainTexture = S1G7_LIE_ANV.instance.onGoalWrong;
    }
    // Restarting the coroutine means the normal texture returns one second after the most recent
    // goal.
    StopCoroutine("SetNormalGoal");
    StartCoroutine("SetNormalGoal");
  }

  IEnumerator SetNormalGoal(){
    yield return new WaitForSeconds(1f);
    goal.material.mainTexture = S1G7_LIE_ANV.instance.onGoal;
  }
}
