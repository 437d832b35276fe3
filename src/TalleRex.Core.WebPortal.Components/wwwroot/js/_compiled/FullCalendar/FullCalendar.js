// Module of the FullCalendar component (IInnerJS<FullCalendar> imports it from this path).
// The component loads FullCalendar 6 (window.FullCalendar, js/fullcalendar-6.1.8/dist/index.global.js) first.

// initFullCalendar(container, dotNetRef, initialDate): draws a month calendar (with week, day and list views) in the
// container, starting at initialDate ("yyyy-MM-dd") or today; its events come from the component for each shown range
// (GetEvents(start, end)), ordered by their eventOrder. Returns { refresh(), destroy() }.
export function initFullCalendar(container, dotNetRef, initialDate) {
    if (!container || !window.FullCalendar) return null;
    var calendar = new window.FullCalendar.Calendar(container, {
        initialView: "dayGridMonth",
        initialDate: initialDate || undefined,
        locale: document.documentElement.lang || navigator.language,
        headerToolbar: { left: "prev,next today", center: "title", right: "dayGridMonth,timeGridWeek,timeGridDay,listWeek" },
        height: "auto",
        eventOrder: "eventOrder,start,-duration,allDay,title",
        events: (info, success, failure) => {
            dotNetRef.invokeMethodAsync("GetEvents", info.start.toISOString(), info.end.toISOString())
                .then(events => success((events || []).map(e => ({
                    start: e.start,
                    end: e.end || undefined,
                    title: e.title,
                    classNames: e.className || [],
                    allDay: !!e.allDay,
                    url: e.url || undefined,
                    extendedProps: { eventOrder: e.eventOrder }
                }))))
                .catch(failure);
        }
    });
    calendar.render();
    return {
        refresh: () => calendar.refetchEvents(),
        destroy: () => calendar.destroy()
    };
}
