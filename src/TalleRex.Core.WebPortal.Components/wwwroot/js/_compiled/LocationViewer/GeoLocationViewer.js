// Module of the GeoLocationViewer component (IInnerJS<GeoLocationViewer> imports it from this path).
// The component loads the Azure Maps control (window.atlas, js/atlas/atlas.min.js) first. Points' locations are
// [latitude, longitude]; a point's status ("Online", "Offline", "Orphaned") gives its colour.

var maps = new WeakMap();
var colors = { Online: "#1dc9b7", Offline: "#fd3995", Orphaned: "#ffc241" };

function toFeatures(points) {
    return (points || []).filter(p => p && p.location && p.location.length >= 2).map(p =>
        new window.atlas.data.Feature(new window.atlas.data.Point([Number(p.location[1]), Number(p.location[0])]), {
            status: p.status || "",
            color: colors[p.status] || "#886ab5",
            count: (p.items || []).length,
            items: JSON.stringify(p.items || [])
        }));
}

function fit(state) {
    var positions = state.source.toJson().features.map(f => f.geometry.coordinates);
    if (positions.length === 1) state.map.setCamera({ center: positions[0], zoom: state.zoom });
    else if (positions.length > 1) state.map.setCamera({ bounds: window.atlas.data.BoundingBox.fromPositions(positions), padding: 60, maxZoom: state.zoom });
}

// initAzureAtlas(element, points, zoom, isAutoResize, dotNetRef, darkMode, groupMarkers): draws the map (night style
// in dark mode) with a marker per point (clustered when groupMarkers), signed in with the token that the component
// gives (GetMapToken). A click on a marker reports its items as JSON (MapOnClickEvent); a click on a cluster zooms in,
// or at the last zoom reports the items of all its points. The component hears OnMapInitSuccess once the map is
// ready, and OnMapInitError(message, isFatal) on failure. With isAutoResize the map follows its element's size.
export function initAzureAtlas(element, points, zoom, isAutoResize, dotNetRef, darkMode, groupMarkers) {
    if (!element || !window.atlas) throw new Error("The Azure Maps control is not loaded.");
    disposeMap(element);
    var map = new window.atlas.Map(element, {
        center: [0, 20],
        zoom: zoom,
        style: darkMode ? "night" : "road",
        language: document.documentElement.lang || navigator.language,
        authOptions: {
            authType: window.atlas.AuthenticationType.sas,
            getToken: (resolve, reject) => dotNetRef.invokeMethodAsync("GetMapToken")
                .then(token => token ? resolve(token) : reject(new Error("No map token.")))
                .catch(reject)
        }
    });
    var state = { map, zoom, ready: false };
    maps.set(element, state);

    map.events.add("error", e => {
        if (state.ready) return;
        var message = (e && e.error && e.error.message) || "The map could not be loaded.";
        dotNetRef.invokeMethodAsync("OnMapInitError", message, false).catch(() => { });
    });

    map.events.add("ready", () => {
        var source = new window.atlas.source.DataSource(null, { cluster: !!groupMarkers, clusterRadius: 45, clusterMaxZoom: 15 });
        map.sources.add(source);
        state.source = source;
        var clusters = new window.atlas.layer.BubbleLayer(source, null, {
            radius: 16, color: "#886ab5", strokeColor: "white", strokeWidth: 2, filter: ["has", "point_count"]
        });
        var clusterLabels = new window.atlas.layer.SymbolLayer(source, null, {
            iconOptions: { image: "none" },
            textOptions: { textField: ["get", "point_count_abbreviated"], color: "white", offset: [0, 0.4] },
            filter: ["has", "point_count"]
        });
        var markers = new window.atlas.layer.BubbleLayer(source, null, {
            radius: 9, color: ["get", "color"], strokeColor: "white", strokeWidth: 2, filter: ["!", ["has", "point_count"]]
        });
        map.layers.add([clusters, clusterLabels, markers]);

        map.events.add("click", markers, e => {
            var shape = e.shapes && e.shapes[0];
            var props = shape && (shape.getProperties ? shape.getProperties() : shape.properties);
            if (props) dotNetRef.invokeMethodAsync("MapOnClickEvent", props.items);
        });
        map.events.add("click", clusters, e => {
            var cluster = e.shapes && e.shapes[0];
            if (!cluster || !cluster.properties) return;
            var id = cluster.properties.cluster_id;
            source.getClusterExpansionZoom(id).then(z => {
                if (z <= 15) map.setCamera({ center: cluster.geometry.coordinates, zoom: z, type: "ease", duration: 300 });
                else source.getClusterLeaves(id, Infinity, 0).then(leaves => {
                    var items = leaves.flatMap(l => JSON.parse(l.properties.items || "[]"));
                    dotNetRef.invokeMethodAsync("MapOnClickEvent", JSON.stringify(items));
                });
            });
        });
        [clusters, markers].forEach(layer => {
            map.events.add("mouseover", layer, () => map.getCanvasContainer().style.cursor = "pointer");
            map.events.add("mouseout", layer, () => map.getCanvasContainer().style.cursor = "grab");
        });

        source.add(toFeatures(points));
        fit(state);
        if (isAutoResize && window.ResizeObserver) {
            state.observer = new ResizeObserver(() => map.resize());
            state.observer.observe(element);
        }
        state.ready = true;
        dotNetRef.invokeMethodAsync("OnMapInitSuccess").catch(() => { });
    });
}

// updateItems(element, points): shows these points instead of the former ones.
export function updateItems(element, points) {
    var state = element && maps.get(element);
    if (!state || !state.source) return;
    state.source.clear();
    state.source.add(toFeatures(points));
    fit(state);
}

// disposeMap(element): removes the map from the element.
export function disposeMap(element) {
    var state = element && maps.get(element);
    if (!state) return;
    if (state.observer) state.observer.disconnect();
    state.map.dispose();
    maps.delete(element);
}
