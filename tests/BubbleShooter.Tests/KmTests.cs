/*
 * Checks Km.vec3Normalize: (3, 0, 4) becomes (0.6, 0, 0.8) in place, and 5, its length, is
 * returned.
 */
using UnityEngine;
using Xunit;

public class KmTests {
	[Fact]
	public void NormalizeScalesTheVectorInPlaceAndGivesItsLength() {
		Vector3 v = new Vector3(3f, 0f, 4f);

		Assert.Equal(5f, Km.vec3Normalize(ref v));
		Assert.Equal(new Vector3(0.6f, 0f, 0.8f), v);
	}
}
