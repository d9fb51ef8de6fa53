/*
 * Turns tokenized text into polylines: after a fixed header it reads a shape count, then per shape
 * a segment count and four control points per segment, and samples each cubic Bezier segment at
 * resolution even steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierPath  {

    public static Vector2[][] LoadCurve(string source, int resolution) {

		StringTokenReader reader = new StringTokenReader(source);
		
		string header = reader.ReadNext();
		string target = "PLEIQB3PATH00";

		// A wrong header logs both lengths and returns null rather than an empty array.
		if (!header.Equals(target)) {
			Debug.Log(header.Length + " " + target.Length);
			Debug.Log("bad file begining (" + header + ",PLEIQB3PATH00)");

			return null;
		}

		int numShapes  = reader.ReadInt();

		List<Vector2[]> outputShapes = new List<Vector2[]>();

		for(int i=0; i < numShapes; i++) {
			int numPoints = reader.ReadInt();

			// Shapes with zero segments are dropped, so the result can hold fewer arrays than
			// numShapes.
			if(numPoints != 0) {
				Vector2[] curve = new Vector2[numPoints*4];
					
				for(int j = 0; j < numPoints * 4; j ++) {
					// Arguments evaluate left to right, so x is read before y.
					curve[j] = new Vector2(reader.ReadFloat(), reader.ReadFloat());
				}

				List<Vector2> points = new List<Vector2>();
				for(int j = 0; j < numPoints * 4; j += 4) {
					
					Vector2 p0 = curve[j + 0];
					Vector2 p1 = curve[j + 1];
					Vector2 p2 = curve[j + 2];
					Vector2 p3 = curve[j + 3];
	
					for (int p=0; p < resolution; p++) { //interpolate each curve
						// t runs from 0 to (resolution-1)/resolution, e.g. 0, 0.25, 0.5, 0.75 for
						// resolution 4, so each segment's end comes from the next segment's start
						// or the appended last point.
						var t = (float)p / (float)resolution;
						var omt = 1f - t;

						points.Add(p0 * ( omt * omt * omt) + p1 * (omt * omt * t * 3) + p2 * (omt * t * t* 3) + p3 * (t * t * t));
					}
				}
				//append last point
				points.Add(curve[curve.Length-1]);

				outputShapes.Add(points.ToArray());
			}
		}

		return outputShapes.ToArray();
	}
}
