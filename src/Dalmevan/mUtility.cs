using UnityEngine;

namespace Dalmevan
{
    public static class mUtility
    {
        private static Camera mainCamera;

        /// <summary>
        /// Camera.main, kept once found.
        /// </summary>
        public static Camera MainCamera
        {
            get
            {
                if (!mainCamera)
                    mainCamera = Camera.main;
                return mainCamera;
            }
        }

        /// <summary>
        /// The distance between the two values, whatever their order.
        /// </summary>
        public static int Interval(int a, int b)
        {
            return Mathf.Abs(a - b);
        }

        public static float Interval(float a, float b)
        {
            return Mathf.Abs(a - b);
        }

        /// <summary>
        /// Maps value from one range onto another, without clamping.
        /// </summary>
        public static float ConvertRange(float value, float fromStart, float fromEnd, float toStart, float toEnd)
        {
            return toStart + (value - fromStart) / (fromEnd - fromStart) * (toEnd - toStart);
        }

        /// <summary>
        /// The main camera's view in world units.
        /// </summary>
        public static Bounds GetCameraBounds()
        {
            float height = MainCamera.orthographicSize * 2;
            return new Bounds(MainCamera.transform.position, new Vector3(height * MainCamera.aspect, height, 0));
        }

        public static int RandomSign()
        {
            return Random.value < 0.5f ? -1 : 1;
        }

        public static void SaveData()
        {
            PlayerPrefs.Save();
        }
    }
}
