// Stand-in for Forks.Drawing's geometry: Point and Rect (cell addresses of a sheet).
using System;
using System.Collections.Generic;

namespace Forks.Drawing {

    [Serializable]
    public struct Point {

        public Point(int x, int y) {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    [Serializable]
    public struct Rect {

        public Rect(int left, int top, int width, int height) {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public int Left { get; }

        public int Top { get; }

        public int Width { get; }

        public int Height { get; }

        public int Right {
            get { return Left + Width; }
        }

        public int Bottom {
            get { return Top + Height; }
        }

        /// <summary>The points inside, row by row.</summary>
        public IEnumerable<Point> GetPoints() {
            for (int y = Top; y < Bottom; y++) {
                for (int x = Left; x < Right; x++) {
                    yield return new Point(x, y);
                }
            }
        }
    }
}
