/*
 * Spawns a random car prefab at this object's position and rotation each time a random cooldown
 * runs out. Each spawn runs 1.5 seconds after its timer fires. The spawned car gets a CarInTheCity
 * script with a random speed, and a callback on that script lowers the live-car count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarTrafficCreator : MonoBehaviour {
    public GameObject[] carPrefabs;

    private float cooldown;

    public CarTrafficCornerController cornerController;

    private int currentCars;

    public int maxCarsInstances;
    private List<GameObject> carsInstances = new List<GameObject>();

    [Header("Cooldown")]
    public float minTimeToInstantiate;
    public float maxTimeToInstantiate;

    void Update() {
        cooldown -= Time.deltaTime;

        if (cooldown < 0) {
            // The cooldown starts at zero, so the first spawn is scheduled on the first frame.
            cooldown = Random.Range(minTimeToInstantiate, maxTimeToInstantiate);
            StartCoroutine(ProcessLater());
        }
    }

    IEnumerator ProcessLater() {
        yield return new WaitForSeconds(1.5f);

        InstantiateCar();
    }

    private void InstantiateCar() {
        // The cap is checked when the delayed coroutine runs, not when the timer fires. The count
        // rises at once and falls only through onDestroyEvent.
        if (currentCars < maxCarsInstances) {
            var car = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)]);

            car.transform.position = this.transform.position;
            car.transform.rotation = this.transform.rotation;

            if (cornerController != null) {
                // Parents the car to the corner's own transform field, which Start sets on the
                // corner.
                car.transform.SetParent(cornerController.transform);
            }

            var carScr = car.AddComponent<CarInTheCity>();
            // The float overload returns a speed from 5 to 7.5.
            carScr.speed = Random.Range(5, 7.5f);

            currentCars++;

            carScr.onDestroyEvent = () => {
                currentCars--;
            };
        }
    }
}
