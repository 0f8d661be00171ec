/*
 * Holds the width, height, rotation and camera facing of a frame. The constructor has no access
 * modifier and so is private, which means instances come only from the nested Builder, whose
 * chained setters each return the same builder before build copies its values.
 */
namespace AmazonPriceChecker_mono.GoogleVision
{
    public class FrameMetadata {
        public int getWidth() {
            return width;
        }

        public int getHeight() {
            return height;
        }

        public int getRotation() {
            return rotation;
        }

        public int getCameraFacing() {
            return cameraFacing;
        }

        int width;
        int height;
        int rotation;
        int cameraFacing;
        
        /// <summary>
        /// Reached only from Builder.build.
        /// </summary>
        FrameMetadata(int width, int height, int rotation, int facing) {
            this.width = width;
            this.height = height;
            this.rotation = rotation;
            this.cameraFacing = facing;
        }

        /**
         * Builder of {@link FrameMetadata}.
         */
        public class Builder {
           
            /// <summary>
            /// Fields never set before build stay at the default zero.
            /// </summary>
            int width;
            int height;
            int rotation;
            int cameraFacing;
           
            public Builder setWidth(int width) {
                this.width = width;
                return this;
            }

           
            public Builder setHeight(int height) {
                this.height = height;
                return this;
            }

         
            public Builder setRotation(int rotation) {
                this.rotation = rotation;
                return this;
            }

            public Builder setCameraFacing(int facing) {
                cameraFacing = facing;
                return this;
            }

            /// <summary>
            /// The builder can be reused; each call creates a new instance from the current values.
            /// </summary>
            public FrameMetadata build() {
                return new FrameMetadata(width, height, rotation, cameraFacing);
            }
        }
    }
}
