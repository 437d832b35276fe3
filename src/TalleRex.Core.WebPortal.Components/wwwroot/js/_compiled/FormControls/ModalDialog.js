// Module of the ModalDialog component (IInnerJS<ModalDialog> imports it from this path).
// Bootstrap's modal markup, shown and hidden here (no Bootstrap script on the page).

var dialogs = new Map();

function openCount() { return dialogs.size; }

// Open(modal, dotNetRef, closeOnBackdropClick, closeOnEscape, backdropClass): shows the dialog over a backdrop (with
// backdropClass), focuses it, and closes it on a [data-dismiss=modal] click, on Escape and on a click beside the
// dialog when allowed; once closed, the component hears of it (OnClosedJs).
export function Open(modal, dotNetRef, closeOnBackdropClick, closeOnEscape, backdropClass) {
    if (!modal || dialogs.has(modal)) return;
    var backdrop = document.createElement("div");
    backdrop.className = "modal-backdrop fade show" + (backdropClass ? " " + backdropClass : "");
    backdrop.style.zIndex = String(1040 + openCount() * 20);
    document.body.appendChild(backdrop);

    var state = { dotNetRef, backdrop, previousFocus: document.activeElement };
    state.onClick = e => {
        var dismiss = e.target.closest("[data-dismiss='modal']");
        if (dismiss && modal.contains(dismiss) && !dismiss.disabled) { close(modal, false); return; }
        if (closeOnBackdropClick && e.target === modal && state.downOnModal) close(modal, false);
    };
    state.onMouseDown = e => { state.downOnModal = e.target === modal; };
    state.onKeyDown = e => {
        if (e.key !== "Escape" || !closeOnEscape || modal.dataset.keyboard === "false") return;
        if ([...dialogs.keys()].pop() !== modal) return;
        e.stopPropagation();
        close(modal, false);
    };
    modal.addEventListener("click", state.onClick);
    modal.addEventListener("mousedown", state.onMouseDown);
    document.addEventListener("keydown", state.onKeyDown);
    dialogs.set(modal, state);

    modal.style.display = "block";
    modal.style.zIndex = String(1050 + (openCount() - 1) * 20);
    modal.removeAttribute("aria-hidden");
    modal.setAttribute("aria-modal", "true");
    document.body.classList.add("modal-open");
    modal.offsetHeight; // reflow, so that the fade runs
    modal.classList.add("show");
    if (!modal.contains(document.activeElement)) modal.focus({ preventScroll: true });
}

function close(modal, byCss) {
    var state = dialogs.get(modal);
    if (!state) return;
    dialogs.delete(modal);
    modal.removeEventListener("click", state.onClick);
    modal.removeEventListener("mousedown", state.onMouseDown);
    document.removeEventListener("keydown", state.onKeyDown);
    modal.classList.remove("show");
    modal.setAttribute("aria-hidden", "true");
    modal.removeAttribute("aria-modal");
    var finish = () => {
        modal.style.display = "none";
        state.backdrop.remove();
        if (openCount() === 0) document.body.classList.remove("modal-open");
        if (state.previousFocus && state.previousFocus.focus && document.contains(state.previousFocus)) state.previousFocus.focus({ preventScroll: true });
        state.dotNetRef.invokeMethodAsync("OnClosedJs").catch(() => { });
    };
    if (byCss || !modal.classList.contains("fade")) finish();
    else setTimeout(finish, 150);
}

// Close(modal, closeByCss): closes the dialog (at once, without the fade, when closeByCss).
export function Close(modal, closeByCss) {
    close(modal, closeByCss);
}
