/*
 * Runs the collected UUnit test cases one per frame until RunOneTest returns true, then logs the
 * summary of the results.
 */
using UnityEngine;

namespace PlayFab.UUnit
{
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();

        public UnityIncrementalTestRunner()
        {
        }

        // Use this for initialization
        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }

        // Update is called once per frame
        public void Update()
        {
            if (suite.RunOneTest())
            {
                var result = suite.GetResults();
                Debug.Log(result.Summary());

                // Destroying the GameObject stops any further Update calls, so the summary is
                // logged only once.
                Destroy(this.gameObject);
            }
        }
    }
}
