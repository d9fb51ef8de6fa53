/*
 * Builds the 3D grid of boxes that shows a number as a count of objects, then fills the boxes one
 * at a time. PutObjects in PK3_MLN_SN10 sets number and calls GetBoxes. GetBoxes lets
 * SetAnimalsPosition choose the grid size, scale and placement, creates rows of boxes, and passes
 * them to FillMatrix. FillMatrix starts one delayed coroutine per box, and each coroutine asks the
 * main script for a new model of the current object. The iteration counters make coroutines from
 * an earlier grid do nothing once a newer grid exists.
 */
using System;
using UnityEngine;
using System.Collections;

public class MatrixObject : LearningActivity {
	/// <summary>
	/// Filled in row order, first row first, and sized to numObjects, so the number of boxes
	/// GetBoxes creates must equal numObjects.
	/// </summary>
	public GameObject[] boxes;
	public int numRow;
	public int numColumn;
	public int numObjects;
	public int number = 0;
	private float posBoxX;
	private float posRowZ;
	private int remainingObjects;
	/// <summary>
	/// Boxes in the row being built, set by SetInitialPositionX; smaller than numColumn only for
	/// the first row of a grid with empty cells.
	/// </summary>
	private int boxsNeedy;
	private int boxsEmpty;

	private bool firtsRow = true;

	private GameObject matrix;

	public PK3_MLN_SN10 mainScript;
	[HideInInspector]
	public AudioSource audioSource;

	/// <summary>
	/// GetBoxes bumps iteration and FillMatrix bumps iterToLauch. They start one apart, so they are
	/// equal while a round runs, and each coroutine compares its captured iterToLauch with
	/// iteration.
	/// </summary>
	private int iteration = -1;
	private int iterToLauch = 0;

	private float second = 0.0f;
	private float INTERVAL_OBJECT = 0.5f;

	public static int countChildren = 0;
	private float scaleBox = 0;
	// Use this for initialization
	void Start () {
		// Replaces any inspector value with the scene's PK3_MLN_SN10.
		mainScript = FindObjectOfType<PK3_MLN_SN10>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Rows run along local Z and boxes along X, one unit apart and centred on zero. Example for 5:
	/// the grid is three rows of two with one empty cell. Row 1 gets one box at x 0, and rows 2 and
	/// 3 get boxes at x -0.5 and 0.5, with rows at z -1, 0 and 1, giving five boxes.
	/// </summary>
	public GameObject GetBoxes() {
		Debug.Log(">> GetBoxes (Build Matrix)");
		SetAnimalsPosition();
		boxes = new GameObject[numObjects];
		remainingObjects = 0;
		iteration++;
		// Must run before the row loop, because this first call sees firtsRow set and sizes the
		// short first row.
		posBoxX = SetInitialPositionX();
		posRowZ = SetInitialRowPositionZ();
		for(int r = 1; r <= numRow; r++) {
			GameObject _row = new GameObject("Row " + r);
			SetPosition(_row, 0, 0, posRowZ);
			SetParent(_row, matrix, false);

			for(int i = 1; i <= boxsNeedy; i++) {
				GameObject _box = new GameObject();
				_box.name = "Box " + i;
				// Each box gets the tap handler, a collider for its mouse events, and an audio
				// source for its count clip.
				var matrixObjectCount = _box.AddComponent<MatrixObjectCount>();
				matrixObjectCount.mainScript = this.mainScript;
				SetScale(_box, 1, 1, 1);
				SetPosition(_box, posBoxX, 0, 0);
				SetParent(_box, _row, false);
				_box.AddComponent<BoxCollider>();
				audioSource = _box.AddComponent<AudioSource>();
				boxes[remainingObjects] = _box;
				remainingObjects++;
				posBoxX++;
			}

			// Recomputed after each row; from the second row on, rows are full width.
			posBoxX = SetInitialPositionX();
			posRowZ++;
		}
		FillMatrix(0);
		return matrix;

	}

	/// <summary>
	/// Creates a new Matrix root under this object and resets the per-grid state. Numbers outside 0
	/// to 10 match no case and keep the previous sizes and scale. Larger grids get a smaller
	/// uniform scale, and the root is tilted 320 degrees about X.
	/// </summary>
	public void SetAnimalsPosition() {
		firtsRow = true;
		countChildren = 0;
		second = 0.0f;
		matrix = new GameObject("Matrix");
		SetParent(matrix, gameObject, false);

		switch(number) {
		case 0:
			numRow = 1;
			numColumn = 1;
			numObjects = 1;
			scaleBox = 0.95f;
			SetPosition(matrix, 0, -0.2f, 1.5f);
			break;
		case 1:
			numRow = 1;
			numColumn = 1;
			numObjects = 1;
			scaleBox = 0.95f;
			SetPosition(matrix, 0, -0.2f, 1.5f);
			break;
		case 2:
			numRow = 1;
			numColumn = 2;
			numObjects = 2;
			scaleBox = 0.62f;
			SetPosition(matrix, 0, -0.2f, 1.2f);
			break;
		case 3:
			numRow = 2;
			numColumn = 2;
			numObjects = 3;
			scaleBox = 0.62f;
			SetPosition(matrix, 0, -0.1f, 1.5f);
			break;
		case 4:
			numRow = 2;
			numColumn = 2;
			numObjects = 4;
			scaleBox = 0.62f;
			SetPosition(matrix, 0, -0.1f, 1.5f);
			break;
		case 5:
			numRow = 3;
			numColumn = 2;
			numObjects = 5;
			scaleBox = 0.38f;
			SetPosition(matrix, 0, 0.1f, 1.3f);
			break;
		case 6:
			numRow = 2;
			numColumn = 3;
			numObjects = 6;
			scaleBox = 0.38f;
			SetPosition(matrix, 0, 0, 1.2f);
			break;
		case 7:
			numRow = 3;
			numColumn = 3;
			numObjects = 7;
			scaleBox = 0.4f;
			SetPosition(matrix, 0, 0.05f, 1.3f);
			break;
		case 8:
			numRow = 3;
			numColumn = 3;
			numObjects = 8;
			scaleBox = 0.4f;
			SetPosition(matrix, 0, 0.05f, 1.3f);
			break;
		case 9:
			numRow = 3;
			numColumn = 3;
			numObjects = 9;
			scaleBox = 0.38f;
			SetPosition(matrix, 0, 0.1f, 1.3f);
			break;
		case 10:
			numRow = 4;
			numColumn = 3;
			numObjects = 10;
			scaleBox = 0.34f;
			SetPosition(matrix, 0, 0.1f, 1.3f);
			break;
		}
		SetRotation(matrix, 320, 0, 0);
		SetScale(matrix, scaleBox, scaleBox, scaleBox);
	}

	/// <summary>
	/// Also sets boxsNeedy as a side effect. Returns -(boxsNeedy - 1) / 2 so a row of unit-spaced
	/// boxes is centred; 3 boxes sit at -1, 0 and 1. In a grid with empty cells, the first call
	/// gives the first row numColumn minus those cells. For 10 on 4 by 3, 2 cells are empty, so the
	/// first row holds 1 box.
	/// </summary>
	public float SetInitialPositionX( ) {
		float x = 0;

		if(isMatrixNotSquare(numObjects) && firtsRow) {
			boxsEmpty = numColumn * numRow - numObjects;
			boxsNeedy = numColumn - boxsEmpty;
			firtsRow = false;
		}
		else {
			boxsNeedy = numColumn;
		}

		switch (boxsNeedy) {
		case 1:
			x = 0;
			break;
		case 2:
			x = -0.5f;
			break;
		case 3:
			x = -1;
			break;
		case 4:
			x = -1.5f;
			break;
		}
		return x;
	}

	public float SetInitialRowPositionZ( ) {
		float z = 0;

		switch (numRow) {
		case 1:
			z = 0;
			break;
		case 2:
			z = -0.5f;
			break;
		case 3:
			z = -1;
			break;
		case 4:
			z = -1.5f;
			break;
		}
		return z;
	}

	/// <summary>
	/// Integer Random.Range excludes the top, so posOrNeg is 0 to 3. A 1 adds 15 to 49 degrees, 0
	/// or 2 subtracts that amount, and 3 returns num unchanged.
	/// </summary>
	float SetSpecialRotation(int num) {
		int sign;
		int posOrNeg = UnityEngine.Random.Range(0, 4);

		if(posOrNeg == 1)
			sign = 1;
		else if((posOrNeg == 0) || (posOrNeg == 2))
			sign = -1;
		else
			return num;

		return num + sign * UnityEngine.Random.Range(15, 50);
	}

	/// <summary>
	/// Delays grow by INTERVAL_OBJECT from second, which SetAnimalsPosition resets, so boxes fill
	/// at 0, 0.5, 1.0 seconds and so on.
	/// </summary>
	void FillMatrix(int num){
		Debug.Log(">> FillMatrix " + numObjects);
		for(int i = num; i < numObjects; i++) {
			StartCoroutine(AddObjectInBox(second, i, iterToLauch));
			second += INTERVAL_OBJECT;
		}
		iterToLauch++;
	}

	IEnumerator AddObjectInBox(float second, int i, int iter){
		yield return new WaitForSeconds(second);
		if(iter == iteration)
			SetObjectInBox(boxes[i]);
	}

	/// <summary>
	/// The box's tap handler sees the new model as its only child and starts growing. The box, not
	/// the model, gets the random turn about Y.
	/// </summary>
	void SetObjectInBox(GameObject box) {
		GameObject go = mainScript.GetObject(mainScript.currentObject);
		SetPosition(go, 0, 0, 0);
		SetParent(go, box, false);
		SetRotation(box, 0, SetSpecialRotation(0), 0);
	}

	/// <summary>
	/// True exactly for the counts whose grid in SetAnimalsPosition has more cells than objects.
	/// The two must agree, or GetBoxes would create more boxes than the boxes array holds.
	/// </summary>
	public bool isMatrixNotSquare (int n) {
		switch (n) {
		case 3: return true;
		case 5: return true;
		case 7: return true;
		case 8: return true;
		case 10: return true;
		}
		return false;
	}

}
