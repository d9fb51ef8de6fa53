/*
 * Maps each array element through a function into a new, equally long array.
 */
using System;

namespace WelveLorExtensions {

	public static class ArrayExtensions {

		public static U[] Map<T, U> (this T[] array, Func<T, U> f) {
			U[] result = new U[array.Length];
			for (int i = 0; i < array.Length; i++)
				result[i] = f (array[i]);
			return result;
		}
	}
}
