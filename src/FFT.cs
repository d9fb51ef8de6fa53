/*
 * Provides complex-number arithmetic and four ways to compute a discrete Fourier transform of a
 * Complex array. compute0 sums directly using a cached kernel table. compute3 recursively splits
 * the input into even and odd samples. compute2 runs in-place decimation-in-frequency butterflies
 * and then applies a bit-reversal permutation. compute first permutes with BitReverse and then
 * runs decimation-in-time butterflies. The radix-2 variants halve the length at each stage, so
 * they expect a power-of-two length.
 */
using UnityEngine;

public class FFT {

	public struct Complex{
		public float r, i;
		public Complex(float R=0f, float I=0f){ r = R; i = I; }
		/// <summary>
		/// Gives e^r·(cos i + i·sin i); with r = 0 this is the unit-length twiddle factor that
		/// compute3 builds.
		/// </summary>
		public Complex cexp(){
			float expr = Mathf.Exp (r);
			return new Complex (expr * Mathf.Cos (i), expr * Mathf.Sin (i));
		}
		public float magnitude{ get { return Mathf.Sqrt (r * r + i * i); } }
		public static Complex operator+(Complex c1, Complex c2){
			return new Complex (c1.r + c2.r, c1.i + c2.i);
		}
		public static Complex operator-(Complex c1, Complex c2){
			return new Complex (c1.r - c2.r, c1.i - c2.i);
		}
		public static Complex operator*(Complex c1, Complex c2){
			return new Complex (c1.r * c2.r - c1.i * c2.i, c1.r * c2.i + c1.i * c2.r);
		}
		public static Complex operator/(Complex c1, Complex c2){
			return new Complex (c1.r*c2.r+c1.i*c2.i, c1.i*c2.r-c1.r*c2.i)/(c2.r*c2.r+c2.i*c2.i);
		}
		public static Complex operator/(Complex c1, float v){
			return new Complex (c1.r / v, c1.i / v);
		}
		public static Complex operator*(Complex c1, float v){
			return new Complex (c1.r * v, c1.i * v);
		}
	}

	/// <summary>
	/// Keeps n's original bits high, shifts the reversed bits in one at a time, then shifts and
	/// masks to keep only the low bits. For n = 6 (110) and bits = 3, reversedN goes 6, 13, 27, and
	/// the result is 27 &amp; 7 = 3 (011). For n = 1 the loop never runs, giving 1 &lt;&lt; 2 = 4.
	/// </summary>
	public static int BitReverse(int n, int bits){
		int reversedN = n;
		int count = bits - 1;

		n >>= 1;
		while (n > 0) {
			reversedN = (reversedN << 1) | (n & 1);
			count--;
			n >>= 1;
		}

		return ((reversedN << count) & ((1 << bits) - 1));
	}

	/// <summary>
	/// Shared by every compute0 call; holds N × N kernel values for the last length N used.
	/// </summary>
	static Complex[] table = null;
	/// <summary>
	/// Plain O(N squared) transform in place. The table is built for the length seen and
	/// reused, and rebuilt when a call uses a different length.
	/// </summary>
	public static void compute0(Complex[] x){
		if (table == null || table.Length != x.Length * x.Length) {
			table = new Complex [x.Length * x.Length];
			for (int i = 0; i < x.Length; i++) {
				for (int j = 0; j < x.Length; j++) {
					table [i * x.Length + j] = new Complex (Mathf.Cos (2f * Mathf.PI * i * j / x.Length), Mathf.Sin (2f * Mathf.PI * i * j / x.Length));
				}
			}
		}
		// Outputs go to a separate buffer because each output sums all inputs, so overwriting x
		// inside the loop would change later sums.
		Complex[] X = new Complex[x.Length];
		for (int k = 0; k < x.Length; k++) {
			Complex temp = new Complex (0f, 0f);
			for (int n = 0; n < x.Length; n++) {
				temp += x [n] * table [k * x.Length + n];
			}
			X [k] = temp;
		}

		for (int i = 0; i < x.Length; i++)
			x [i] = X [i];
	}

	public static Complex[] compute3(Complex[] x){
		int N = x.Length;
		if (N <= 1)
			return x;

		int N2 = (int)((float)N / 2f);
		Complex[] odd = new Complex[N2];
		Complex[] even = new Complex[N2];
		for (int i = 0; i < N2; i++) {
			even [i] = x [i * 2];
			odd [i] = x [i * 2 + 1];
		}
		even = compute3 (even);
		odd = compute3 (odd);

		// The twiddle for index i is e^(−2πi·i/N); it is added to even[i] for output i and
		// subtracted for output i + N/2, and both results are written back into x.
		float ang = -2 * Mathf.PI;
		for (int i = 0; i < N2; i++) {
			float ind = (float)i / (float)N;
			Complex t = new Complex (0, ang * ind);
			t = t.cexp () * odd [i];
			x [i] = even [i] + t;
			x [i + N2] = even [i] - t;
		}

		return x;
	}

	public static void compute2 (Complex[] x)
	{
		int N = x.Length;
		int n = N;
		int m;
		// w starts at angle π/N and is squared before each stage, so the first stage uses
		// e^(−2πi/N) and each later stage doubles the angle as the block size halves.
		float angle = Mathf.PI / N;
		Complex w = new Complex (Mathf.Cos (angle), -Mathf.Sin (angle)), u;
		while (n > 1) {
			m = n;
			n >>= 1;

			w *= w;
			u = new Complex (1, 0);
			for (int j = 0; j < n; j++) {
				for (int i = j; i < N; i += m) {
					int i2 = i + n;
					Complex t = x [i] - x [i2];
					x [i] += x [i2];
					x [i2] = t*u;
				}
				u *= w;
			}
		}

		// The butterflies leave the results in bit-reversed order; the 32-bit mask swaps reverse
		// i, and each pair is swapped once, from its lower index. For N = 8, i = 1 becomes 2^31
		// and shifts down by 29 to 4.
		int log2N = (int)Mathf.Log (N, 2);
		for (int i = 0; i < N; i++) {
			long rev = i;
			rev = ((rev & 0xaaaaaaaa) >> 1) | ((rev & 0x55555555) << 1);
			rev = ((rev & 0xcccccccc) >> 2) | ((rev & 0x33333333) << 2);
			rev = ((rev & 0xf0f0f0f0) >> 4) | ((rev & 0x0f0f0f0f) << 4);
			rev = ((rev & 0xff00ff00) >> 8) | ((rev & 0x00ff00ff) << 8);
			rev = ((rev >> 16) | (rev << 16)) >> (32 - log2N);
			if (rev > i) {
				Complex t = x [i];
				x [i] = x [(int)rev];
				x [(int)rev] = t;
			}
		}
	}

	public static void compute(Complex[] buffer)
	{
		int bits = (int)Mathf.Log(buffer.Length, 2);
		// Every index is visited, and each pair is swapped only once, from its lower index.
		for (int j = 1; j < buffer.Length; j++)
		{
			
			int swapPos = BitReverse(j, bits);
			if (swapPos <= j)
				continue;
			Complex temp = buffer[j];
			buffer[j] = buffer[swapPos];
			buffer[swapPos] = temp;
		}
		// Each stage merges blocks of size N/2 into blocks of size N, from 2 up to the full
		// length; elements k and k + N/2 of a block combine with twiddle e^(−2πi·k/N).
		for (int N = 2; N <= buffer.Length; N <<= 1){
			for (int i = 0; i < buffer.Length; i += N){
				for (int k = 0; k < N / 2; k++){
					int evenIndex = i + k;
					int oddIndex = i + k + (N / 2);
					Complex even = buffer[evenIndex];
					Complex odd = buffer[oddIndex];
					float term = -2 * Mathf.PI * k / (float)N;
					Complex exp = new Complex(Mathf.Cos(term), Mathf.Sin(term)) * odd;
					buffer[evenIndex] = even + exp;
					buffer[oddIndex] = even - exp;
				}
			}
		}
	}
}
