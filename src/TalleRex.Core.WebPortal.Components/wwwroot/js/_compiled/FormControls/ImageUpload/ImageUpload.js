// Module of ImageUpload (InnerJS<ImageUpload> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/FormControls/ImageUpload/ImageUpload.js).

var streams = new Map();

// setupPlatformClass(): marks the page as a phone's or a computer's, so that the picker offers the phone's camera
// input on the one and the webcam window on the other.
export function setupPlatformClass() {
    var mobile = /Android|iPhone|iPad|iPod|Mobile/i.test(navigator.userAgent);
    document.body.classList.add(mobile ? "platform-mobile" : "platform-desktop");
    if (!document.getElementById("image-upload-platform")) {
        var style = document.createElement("style");
        style.id = "image-upload-platform";
        style.textContent = ".platform-desktop .upload-picker-mobile, .platform-mobile .upload-picker-desktop { display: none; }";
        document.head.appendChild(style);
    }
}

// startWebcam(videoId): shows the camera's stream in the video element.
export async function startWebcam(videoId) {
    var video = document.getElementById(videoId);
    if (!navigator.mediaDevices?.getUserMedia) throw new Error("No camera is available in this browser.");
    var stream = await navigator.mediaDevices.getUserMedia({ video: true, audio: false });
    streams.set(videoId, stream);
    video.srcObject = stream;
    await video.play();
}

function draw(video, maxSize) {
    var width = video.videoWidth, height = video.videoHeight;
    if (maxSize > 0 && Math.max(width, height) > maxSize) {
        var scale = maxSize / Math.max(width, height);
        width = Math.round(width * scale);
        height = Math.round(height * scale);
    }
    var canvas = document.createElement("canvas");
    canvas.width = width;
    canvas.height = height;
    canvas.getContext("2d").drawImage(video, 0, 0, width, height);
    return canvas.toDataURL("image/png");
}

// captureWebcam(videoId, thumbnailSize, maxDimension): the frame shown now as PNG data URLs, the image within
// maxDimension (0: as the camera gives it) and the thumbnail within thumbnailSize.
export function captureWebcam(videoId, thumbnailSize, maxDimension) {
    var video = document.getElementById(videoId);
    if (!video || !video.videoWidth) return null;
    return { image: draw(video, maxDimension), thumbnail: draw(video, thumbnailSize) };
}

// stopWebcam(videoId): releases the camera.
export function stopWebcam(videoId) {
    var stream = streams.get(videoId);
    if (stream) stream.getTracks().forEach(t => t.stop());
    streams.delete(videoId);
    var video = document.getElementById(videoId);
    if (video) video.srcObject = null;
}
